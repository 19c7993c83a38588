namespace Mivoza.Pdf.NetStandard {
    /// <summary>
    /// Contains data for standard pro cjk font support.
    /// </summary>
    /// <remarks>
    /// To add new font just add data in every needed array.
    /// </remarks>
    internal class NetworkResolver {
        /// <summary>
        /// Font families names.
        /// </summary>
        internal static string[] fontNames = new string[] {
                    @"/HeiseiKakuGo-W5",
                    @"/HeiseiKakuGo-W5,Bold",
                    @"/HeiseiKakuGo-W5,Italic",
                    @"/HeiseiKakuGo-W5,BoldItalic",
                    @"/HeiseiMin-W3",
                    @"/HeiseiMin-W3,Bold",
                    @"/HeiseiMin-W3,Italic",
                    @"/HeiseiMin-W3,BoldItalic",
                    @"/KozMinPr6N-Regular",
                    @"/KozMinPr6N-Regular,Bold",
                    @"/KozMinPr6N-Regular,Italic",
                    @"/KozMinPr6N-Regular,BoldItalic",
                    @"/HYGoThic-Medium",
                    @"/HYGoThic-Medium,Bold",
                    @"/HYGoThic-Medium,Italic",
                    @"/HYGoThic-Medium,BoldItalic",
                    @"/HYSMyeongJo-Medium",
                    @"/HYSMyeongJo-Medium,Bold",
                    @"/HYSMyeongJo-Medium,Italic",
                    @"/HYSMyeongJo-Medium,BoldItalic",
                    @"/MHei-Medium",
                    @"/MHei-Medium,Bold",
                    @"/MHei-Medium,Italic",
                    @"/MHei-Medium,BoldItalic",
                    @"/MSung-Light",
                    @"/MSung-Light,Bold",
                    @"/MSung-Light,Italic",
                    @"/MSung-Light,BoldItalic",
                    @"/STSong-Light",
                    @"/STSong-Light,Bold",
                    @"/STSong-Light,Italic",
                    @"/STSong-Light,BoldItalic" };

        // descendant font info 
        /// <summary>
        /// Font collections.
        /// </summary>
        internal static string[][] cidSystemInfos = new string[][] {
                    new string[] { @"Adobe", @"Japan1", @"2", @"" }, // japan/original
                    new string[] { @"Adobe", @"Japan1", @"2", @"" }, // japan
                    new string[] { @"Adobe", @"Japan1", @"5", @"" }, // japan
                    new string[] { @"Adobe", @"Korea1", @"1", @"" }, // korean/originall
                    new string[] { @"Adobe", @"Korea1", @"1", @"" }, // korean
                    new string[] { @"Adobe", @"CNS1", @"0", @"" }, // Taiwan
                    new string[] { @"Adobe", @"CNS1", @"0", @"" }, // Taiwan
                    new string[] { @"Adobe", @"GB1", @"2", @"" }, // Simplified Chinese
                };



        //
        // This used for Encoding.ToUnicode mapping
        //
        /// <summary>
        /// Gets cmap file names.
        /// </summary>
        internal static string[] colorLength = new string[] {
                    @"/UniJIS-UCS2-H",
                    @"/UniJIS-UCS2-H",
                    @"/UniJIS-UTF16-H",
                    @"/UniKS-UCS2-H",
                    @"/UniKS-UCS2-H",
                    @"/UniCNS-UCS2-H",
                    @"/UniCNS-UCS2-H",
                    @"/UniGB-UCS2-H"
                };

        // this param is sets theh correct w arrray
        // in order to make array multifunction we neded this param
        /// <summary>
        /// Gets offsets.
        /// </summary>
        internal static string[] filterDisposed = new string[] {
                    // Font1
                    @"[ 1 95 500 231 632 500 ]",
                    // Font1,Bold
                    @"[ 1 95 500 231 632 500 ]",
                    // Font1,Italic
                    @"[ 1 95 500 231 632 500 ]",
                    // Font2
                    @"[ 1 95 500 8094 8190 500 ]",
                    // Font2,Bold
                    @"[ 1 95 500 8094 8190 500 ]",
                    // Font3
                    @"[ 1 95 500 13648 13742 500 ]",
                    // Font3,Bold
                    @"[ 1 95 500 13648 13742 500 ]",
                    // Font4
                    @"[ 1 95 500 814 939 500 7712 [ 500 ] 7716 [ 500 ] ]"
                };

        /// <summary>
        /// Gets flags.
        /// </summary>
        internal static int[] childData = new int[] {
                    4, // Font1
                    6, // Font1,Bold
                    34, // Font1, Itallic
                    4, // Font2
                    6, // Font2,Bold
                    4, // Font3
                    6, // Font3,Bold
                    6, // Font4
                };

        // names of these fonts in fdt (font descriptor table)              
        /// <summary>
        /// Gets bounding boxes.
        /// </summary>
        internal static string[] windowEnabled = new string[] { 
                    "[-92 -250 1010 922]",     // Font1
                    "[-123 -257 1001 910]",    // Font2
                    "[-437 -340 1144 1317]",   // Itallic Font2
                    "[-6 -145 1003 880]",      // Font1 Simplified
                    "[0 -148 1001 880]",       // Font1 Simplified,Bold
                    "[-45 -250 1015 887]",     // Font2 Simplified
                    "[-160 -249 1015 888]",    // Font3
                    "[-25 -254 1000 880]"      // Font4
                    };

        /// <summary>
        /// Gets char sizes.
        /// </summary>
        internal static double[][] fontMetrics = new double[][] {
                // Font1
                        new double[] { 
                          0, // ItalicAngle
					      875,  //Ascent
					      -125, //Descent
					      250, //Leading
					      718, //CapHeight
					      500, //XHeight
					      93, //StemV
					      93, //StemH
					      689, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    },
                               // Font1,Bold
                        new double[] { 
                          0, // ItalicAngle
					      857,  //Ascent
					      -143, //Descent
					      250, //Leading
					      718, //CapHeight
					      500, //XHeight
					      93, //StemV
					      93, //StemH
					      702, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    },
                               // Font1,Itallic
                        new double[] { 
                          0, // ItalicAngle
					      1317,  //Ascent
					      -340, //Descent
					      250, //Leading
					      742, //CapHeight
					      501, //XHeight
					      80, //StemV
					      0, //StemH
					      500, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    },
                    /////////////////////////////////////////////////////////////////////
                               // Font2
                        new double[] { 
                          0, // ItalicAngle
					      880,  //Ascent
					      -120, //Descent
					      250, //Leading
					      880, //CapHeight
					      616, //XHeight
					      93, //StemV
					      93, //StemH
					      1000, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    },

                          // Font2,Bold
                        new double[] { 
                          0, // ItalicAngle
					      880,  //Ascent
					      -120, //Descent
					      250, //Leading
					      880, //CapHeight
					      616, //XHeight
					      93, //StemV
					      93, //StemH
					      1000, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    },

                          // Font3
                        new double[] { 
                          0, // ItalicAngle
					      880,  //Ascent
					      -120, //Descent
					      250, //Leading
					      880, //CapHeight
					      616, //XHeight
					      93, //StemV
					      93, //StemH
					      1000, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    },
			   /////////////////////////////////////////////////////////////////////

                            // Font3,Bold
                        new double[] { 
                          0, // ItalicAngle
					      880,  //Ascent
					      -120, //Descent
					      250, //Leading
					      880, //CapHeight
					      616, //XHeight
					      93, //StemV
					      93, //StemH
					      1000, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    },
                           // Font4
                        new double[] { 
                          0, // ItalicAngle
					      880,  //Ascent
					      -120, //Descent
					      250, //Leading
					      880, //CapHeight
					      616, //XHeight
					      93, //StemV
					      93, //StemH
					      1000, //AvgWidth
					      1000, //MaxWidth
					      500 //MissingWidth
					    }
                    };

        public NetworkResolver() {
        }
    }
}
