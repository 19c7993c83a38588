/*
 * Carries one parsed scale reading along with its raw data text and an error message. The
 * parameterless constructor gives a zero reading and empty strings, so neither string property
 * starts out null.
 */
namespace Plugin.Bluetooth.Abstractions
{
    public class ParseScaleDataResults
    {
        public ParseScaleDataResults()
        {
            Reading = 0;
            RawDataString = "";
            ErrorString = "";
        }

        public ParseScaleDataResults(decimal reading, string rawdatastring, string errorstring)
        {
            Reading = reading;
            RawDataString = rawdatastring;
            ErrorString = errorstring;
        }

        public decimal Reading { get; set; }
        public string RawDataString { get; set; }
        public string ErrorString { get; set; }
    }
}
