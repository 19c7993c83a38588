/*
 * ProjectInfo is a SQLite-mapped project row. It holds a project key, name and customer, a
 * load-ticket type, a truck-validation value, optional ROE and work-order requirements, and a flag
 * to suppress quantity. ToString is overridden to return the App.GetObjectString form.
 */
namespace com.alvitra.SmartADMS
{
    public class ProjectInfo : IBusinessEntity
    {
        public ProjectInfo()
        {
            ProjectKey = 0;
            ProjectName = "";
            ProjectCustomer = "";
            LoadTicketType = "";
            TruckValidation = "";
            // RequireROE and RequireWorkOrder are nullable bool properties but start as false, not
            // null.
            RequireROE = false;
            RequireWorkOrder = false;
            SuppressQuantity = false;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }  
        public int ProjectKey { get; set; }
        public string ProjectName { get; set; }
        public string ProjectCustomer { get; set; }
        public string LoadTicketType { get; set; }
        public string TruckValidation { get; set; }
        public bool? RequireROE { get; set; }
        public bool? RequireWorkOrder { get; set; }
        public bool SuppressQuantity { get; set; }

        /// <summary>
        /// Overriding ToString means string formatting and debugger displays show
        /// App.GetObjectString output instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return App.GetObjectString(this);
        }


    }
}
