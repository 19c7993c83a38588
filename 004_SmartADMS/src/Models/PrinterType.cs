/*
 * PrinterType pairs a printer brand from the PrinterTypes enum with a display name.
 * GetPrinterTypes builds the list of choices, one entry per enum value in declaration order, with
 * names derived from the enum names.
 */
using System;
using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class PrinterType
    {
        public enum PrinterTypes { Zebra, Star_Micronics, Rongta }
        public PrinterType()
        {
            Name = "";
            // A new instance defaults to Zebra with an empty name until a caller sets both.
            Type = PrinterTypes.Zebra;
        }

        public const string PrinterType_Zebra = "";

        /// <summary>
        /// Builds a new list on each call, so callers can change it freely. Each Name comes from
        /// the enum's ToString; for Star_Micronics the underscore becomes a space, giving "Star
        /// Micronics", while Zebra and Rongta keep their enum names.
        /// </summary>
        public static List<PrinterType> GetPrinterTypes()
        {
            List<PrinterType> printerTypes = new List<PrinterType>()
            {
                new PrinterType()
                {
                    Name = PrinterTypes.Zebra.ToString(),
                    Type = PrinterTypes.Zebra
                },
                new PrinterType()
                {
                    Name = PrinterTypes.Star_Micronics.ToString().Replace("_" , " "),
                    Type =  PrinterTypes.Star_Micronics
                },
                new PrinterType()
                {
                    Name = PrinterTypes.Rongta.ToString(),
                    Type =  PrinterTypes.Rongta
                }
            };

            return printerTypes;
        }

        public string Name { get; set; }
        public PrinterTypes Type { get; set; }

    }
}
