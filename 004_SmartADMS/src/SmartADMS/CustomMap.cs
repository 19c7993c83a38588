/*
 * Extends the map control with a replaceable list of pins, each pairing a map Pin with an Id, a
 * Url and a work order record.
 */
using System.Collections.Generic;

using Xamarin.Forms.Maps;

namespace com.alvitra.SmartADMS
{
    public class CustomPin
    {
        public Pin Pin { get; set; }

        public string Id { get; set; }

        public string Url { get; set; }

        public WorkOrderBase workorderbase { get; set; }
    }

    public class CustomMap : Map
    {
        /// <summary>
        /// Starts as an empty list; the setter swaps the whole reference, so null can be assigned.
        /// </summary>
        List<CustomPin> custompins = new List<CustomPin>();

        public List<CustomPin> CustomPins
        {
            get { return custompins; }
            set { custompins = value; }
        }
    }
}
