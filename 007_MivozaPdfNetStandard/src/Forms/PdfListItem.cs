namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// PdfListItem class represents an item in list box.
    /// </summary>
    public class PdfListItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the PdfListItem class.
        /// </summary>
        /// <param name="name">Text of item.</param>
        /// <param name="value">Value of item.</param>
        public PdfListItem(string name, string value)
        {
            // Only null is rejected here. An empty value is accepted, unlike through the Value
            // setter.
            if (value == null)
            {
                throw new System.ArgumentNullException("Value cannot be null.");
            }

            // A null name is stored as an empty string, so Name never returns null.
            this.name = name == null ? "" : name;
            this.value = value;
        }

        internal static PdfListItem FromCos(string name, string value)
        {
            // Goes through the public constructor, so a null value throws ArgumentNullException
            // here as well.
            return new PdfListItem(name, value);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text of item.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value == null ? "" : value;
            }
        }

        /// <summary>
        /// Gets or sets the value of item.
        /// </summary>
        /// <remarks>null value throws ArgumentNullException.</remarks>
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // The setter rejects an empty string as well as null, and throws
                // ArgumentNullException for both.
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("Value", "Value cannot be null or empty.");
                }
                this.value = value;
            }
        }

        #endregion

        #region Private fields

        private string name;
        private string value;

        #endregion
    }
}
