/*
 * ServiceResponse is the SQLite-mapped status that every response wrapper here carries: a success
 * flag, an integer return code, a message and an optional JSON string. Three constructors let
 * callers set some or all of these fields.
 */
namespace com.alvitra.SmartADMS
{
    public class ServiceResponse : IBusinessEntity
    {
        public enum ReturnCodes { SUCCESS = 0 }

        /// <summary>
        /// The defaults are Success false, ReturnCode 0, and Message and Json both empty.
        /// </summary>
        public ServiceResponse()
        {
            Success = false;
            ReturnCode = 0;
            Message = "";
            Json = "";
        }
        /// <summary>
        /// Json is not assigned here, so it stays null, unlike the empty string set by the
        /// parameterless constructor.
        /// </summary>
        public ServiceResponse(bool Success, int ReturnCode, string Message)
        {
            this.Success = Success;
            this.ReturnCode = ReturnCode;
            this.Message = Message;
        }
        public ServiceResponse(bool Success, int ReturnCode, string Message, string Json)
        {
            this.Success = Success;
            this.ReturnCode = ReturnCode;
            this.Message = Message;
            this.Json = Json;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int ReturnCode { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public string Json { get; set; }
    }
}
