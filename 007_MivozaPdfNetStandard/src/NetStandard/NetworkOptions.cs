namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Stringprep tables (RFC 3454, Unicode 3.2) used by the SASLprep profile (RFC 4013) in
    /// <see cref="DirectoryList"/>; only the Basic Multilingual Plane, since the password is checked per UTF-16 unit.
    /// Single characters are one-element arrays, ranges are { first, last }.
    /// </summary>
    internal static class NetworkOptions
    {
        /// <summary>RFC 3454 A.1: code points unassigned in Unicode 3.2 (ranges).</summary>
        internal static readonly char[][] propStoreID = new char[][]
        {
            new char[] { '\u0221' }, new char[] { '\u0234', '\u024F' }, new char[] { '\u02AE', '\u02AF' }, new char[] { '\u02EF', '\u02FF' },
            new char[] { '\u0350', '\u035F' }, new char[] { '\u0370', '\u0373' }, new char[] { '\u0376', '\u0379' }, new char[] { '\u037B', '\u037D' },
            new char[] { '\u037F', '\u0383' }, new char[] { '\u038B' }, new char[] { '\u038D' }, new char[] { '\u03A2' },
            new char[] { '\u03CF' }, new char[] { '\u03F7', '\u03FF' }, new char[] { '\u0487' }, new char[] { '\u04CF' },
            new char[] { '\u04F6', '\u04F7' }, new char[] { '\u04FA', '\u04FF' }, new char[] { '\u0510', '\u0530' }, new char[] { '\u0557', '\u0558' },
            new char[] { '\u0560' }, new char[] { '\u0588' }, new char[] { '\u058B', '\u0590' }, new char[] { '\u05A2' },
            new char[] { '\u05BA' }, new char[] { '\u05C5', '\u05CF' }, new char[] { '\u05EB', '\u05EF' }, new char[] { '\u05F5', '\u060B' },
            new char[] { '\u060D', '\u061A' }, new char[] { '\u061C', '\u061E' }, new char[] { '\u0620' }, new char[] { '\u063B', '\u063F' },
            new char[] { '\u0656', '\u065F' }, new char[] { '\u06EE', '\u06EF' }, new char[] { '\u06FF' }, new char[] { '\u070E' },
            new char[] { '\u072D', '\u072F' }, new char[] { '\u074B', '\u077F' }, new char[] { '\u07B2', '\u0900' }, new char[] { '\u0904' },
            new char[] { '\u093A', '\u093B' }, new char[] { '\u094E', '\u094F' }, new char[] { '\u0955', '\u0957' }, new char[] { '\u0971', '\u0980' },
            new char[] { '\u0984' }, new char[] { '\u098D', '\u098E' }, new char[] { '\u0991', '\u0992' }, new char[] { '\u09A9' },
            new char[] { '\u09B1' }, new char[] { '\u09B3', '\u09B5' }, new char[] { '\u09BA', '\u09BB' }, new char[] { '\u09BD' },
            new char[] { '\u09C5', '\u09C6' }, new char[] { '\u09C9', '\u09CA' }, new char[] { '\u09CE', '\u09D6' }, new char[] { '\u09D8', '\u09DB' },
            new char[] { '\u09DE' }, new char[] { '\u09E4', '\u09E5' }, new char[] { '\u09FB', '\u0A01' }, new char[] { '\u0A03', '\u0A04' },
            new char[] { '\u0A0B', '\u0A0E' }, new char[] { '\u0A11', '\u0A12' }, new char[] { '\u0A29' }, new char[] { '\u0A31' },
            new char[] { '\u0A34' }, new char[] { '\u0A37' }, new char[] { '\u0A3A', '\u0A3B' }, new char[] { '\u0A3D' },
            new char[] { '\u0A43', '\u0A46' }, new char[] { '\u0A49', '\u0A4A' }, new char[] { '\u0A4E', '\u0A58' }, new char[] { '\u0A5D' },
            new char[] { '\u0A5F', '\u0A65' }, new char[] { '\u0A75', '\u0A80' }, new char[] { '\u0A84' }, new char[] { '\u0A8C' },
            new char[] { '\u0A8E' }, new char[] { '\u0A92' }, new char[] { '\u0AA9' }, new char[] { '\u0AB1' },
            new char[] { '\u0AB4' }, new char[] { '\u0ABA', '\u0ABB' }, new char[] { '\u0AC6' }, new char[] { '\u0ACA' },
            new char[] { '\u0ACE', '\u0ACF' }, new char[] { '\u0AD1', '\u0ADF' }, new char[] { '\u0AE1', '\u0AE5' }, new char[] { '\u0AF0', '\u0B00' },
            new char[] { '\u0B04' }, new char[] { '\u0B0D', '\u0B0E' }, new char[] { '\u0B11', '\u0B12' }, new char[] { '\u0B29' },
            new char[] { '\u0B31' }, new char[] { '\u0B34', '\u0B35' }, new char[] { '\u0B3A', '\u0B3B' }, new char[] { '\u0B44', '\u0B46' },
            new char[] { '\u0B49', '\u0B4A' }, new char[] { '\u0B4E', '\u0B55' }, new char[] { '\u0B58', '\u0B5B' }, new char[] { '\u0B5E' },
            new char[] { '\u0B62', '\u0B65' }, new char[] { '\u0B71', '\u0B81' }, new char[] { '\u0B84' }, new char[] { '\u0B8B', '\u0B8D' },
            new char[] { '\u0B91' }, new char[] { '\u0B96', '\u0B98' }, new char[] { '\u0B9B' }, new char[] { '\u0B9D' },
            new char[] { '\u0BA0', '\u0BA2' }, new char[] { '\u0BA5', '\u0BA7' }, new char[] { '\u0BAB', '\u0BAD' }, new char[] { '\u0BB6' },
            new char[] { '\u0BBA', '\u0BBD' }, new char[] { '\u0BC3', '\u0BC5' }, new char[] { '\u0BC9' }, new char[] { '\u0BCE', '\u0BD6' },
            new char[] { '\u0BD8', '\u0BE6' }, new char[] { '\u0BF3', '\u0C00' }, new char[] { '\u0C04' }, new char[] { '\u0C0D' },
            new char[] { '\u0C11' }, new char[] { '\u0C29' }, new char[] { '\u0C34' }, new char[] { '\u0C3A', '\u0C3D' },
            new char[] { '\u0C45' }, new char[] { '\u0C49' }, new char[] { '\u0C4E', '\u0C54' }, new char[] { '\u0C57', '\u0C5F' },
            new char[] { '\u0C62', '\u0C65' }, new char[] { '\u0C70', '\u0C81' }, new char[] { '\u0C84' }, new char[] { '\u0C8D' },
            new char[] { '\u0C91' }, new char[] { '\u0CA9' }, new char[] { '\u0CB4' }, new char[] { '\u0CBA', '\u0CBD' },
            new char[] { '\u0CC5' }, new char[] { '\u0CC9' }, new char[] { '\u0CCE', '\u0CD4' }, new char[] { '\u0CD7', '\u0CDD' },
            new char[] { '\u0CDF' }, new char[] { '\u0CE2', '\u0CE5' }, new char[] { '\u0CF0', '\u0D01' }, new char[] { '\u0D04' },
            new char[] { '\u0D0D' }, new char[] { '\u0D11' }, new char[] { '\u0D29' }, new char[] { '\u0D3A', '\u0D3D' },
            new char[] { '\u0D44', '\u0D45' }, new char[] { '\u0D49' }, new char[] { '\u0D4E', '\u0D56' }, new char[] { '\u0D58', '\u0D5F' },
            new char[] { '\u0D62', '\u0D65' }, new char[] { '\u0D70', '\u0D81' }, new char[] { '\u0D84' }, new char[] { '\u0D97', '\u0D99' },
            new char[] { '\u0DB2' }, new char[] { '\u0DBC' }, new char[] { '\u0DBE', '\u0DBF' }, new char[] { '\u0DC7', '\u0DC9' },
            new char[] { '\u0DCB', '\u0DCE' }, new char[] { '\u0DD5' }, new char[] { '\u0DD7' }, new char[] { '\u0DE0', '\u0DF1' },
            new char[] { '\u0DF5', '\u0E00' }, new char[] { '\u0E3B', '\u0E3E' }, new char[] { '\u0E5C', '\u0E80' }, new char[] { '\u0E83' },
            new char[] { '\u0E85', '\u0E86' }, new char[] { '\u0E89' }, new char[] { '\u0E8B', '\u0E8C' }, new char[] { '\u0E8E', '\u0E93' },
            new char[] { '\u0E98' }, new char[] { '\u0EA0' }, new char[] { '\u0EA4' }, new char[] { '\u0EA6' },
            new char[] { '\u0EA8', '\u0EA9' }, new char[] { '\u0EAC' }, new char[] { '\u0EBA' }, new char[] { '\u0EBE', '\u0EBF' },
            new char[] { '\u0EC5' }, new char[] { '\u0EC7' }, new char[] { '\u0ECE', '\u0ECF' }, new char[] { '\u0EDA', '\u0EDB' },
            new char[] { '\u0EDE', '\u0EFF' }, new char[] { '\u0F48' }, new char[] { '\u0F6B', '\u0F70' }, new char[] { '\u0F8C', '\u0F8F' },
            new char[] { '\u0F98' }, new char[] { '\u0FBD' }, new char[] { '\u0FCD', '\u0FCE' }, new char[] { '\u0FD0', '\u0FFF' },
            new char[] { '\u1022' }, new char[] { '\u1028' }, new char[] { '\u102B' }, new char[] { '\u1033', '\u1035' },
            new char[] { '\u103A', '\u103F' }, new char[] { '\u105A', '\u109F' }, new char[] { '\u10C6', '\u10CF' }, new char[] { '\u10F9', '\u10FA' },
            new char[] { '\u10FC', '\u10FF' }, new char[] { '\u115A', '\u115E' }, new char[] { '\u11A3', '\u11A7' }, new char[] { '\u11FA', '\u11FF' },
            new char[] { '\u1207' }, new char[] { '\u1247' }, new char[] { '\u1249' }, new char[] { '\u124E', '\u124F' },
            new char[] { '\u1257' }, new char[] { '\u1259' }, new char[] { '\u125E', '\u125F' }, new char[] { '\u1287' },
            new char[] { '\u1289' }, new char[] { '\u128E', '\u128F' }, new char[] { '\u12AF' }, new char[] { '\u12B1' },
            new char[] { '\u12B6', '\u12B7' }, new char[] { '\u12BF' }, new char[] { '\u12C1' }, new char[] { '\u12C6', '\u12C7' },
            new char[] { '\u12CF' }, new char[] { '\u12D7' }, new char[] { '\u12EF' }, new char[] { '\u130F' },
            new char[] { '\u1311' }, new char[] { '\u1316', '\u1317' }, new char[] { '\u131F' }, new char[] { '\u1347' },
            new char[] { '\u135B', '\u1360' }, new char[] { '\u137D', '\u139F' }, new char[] { '\u13F5', '\u1400' }, new char[] { '\u1677', '\u167F' },
            new char[] { '\u169D', '\u169F' }, new char[] { '\u16F1', '\u16FF' }, new char[] { '\u170D' }, new char[] { '\u1715', '\u171F' },
            new char[] { '\u1737', '\u173F' }, new char[] { '\u1754', '\u175F' }, new char[] { '\u176D' }, new char[] { '\u1771' },
            new char[] { '\u1774', '\u177F' }, new char[] { '\u17DD', '\u17DF' }, new char[] { '\u17EA', '\u17FF' }, new char[] { '\u180F' },
            new char[] { '\u181A', '\u181F' }, new char[] { '\u1878', '\u187F' }, new char[] { '\u18AA', '\u1DFF' }, new char[] { '\u1E9C', '\u1E9F' },
            new char[] { '\u1EFA', '\u1EFF' }, new char[] { '\u1F16', '\u1F17' }, new char[] { '\u1F1E', '\u1F1F' }, new char[] { '\u1F46', '\u1F47' },
            new char[] { '\u1F4E', '\u1F4F' }, new char[] { '\u1F58' }, new char[] { '\u1F5A' }, new char[] { '\u1F5C' },
            new char[] { '\u1F5E' }, new char[] { '\u1F7E', '\u1F7F' }, new char[] { '\u1FB5' }, new char[] { '\u1FC5' },
            new char[] { '\u1FD4', '\u1FD5' }, new char[] { '\u1FDC' }, new char[] { '\u1FF0', '\u1FF1' }, new char[] { '\u1FF5' },
            new char[] { '\u1FFF' }, new char[] { '\u2053', '\u2056' }, new char[] { '\u2058', '\u205E' }, new char[] { '\u2064', '\u2069' },
            new char[] { '\u2072', '\u2073' }, new char[] { '\u208F', '\u209F' }, new char[] { '\u20B2', '\u20CF' }, new char[] { '\u20EB', '\u20FF' },
            new char[] { '\u213B', '\u213C' }, new char[] { '\u214C', '\u2152' }, new char[] { '\u2184', '\u218F' }, new char[] { '\u23CF', '\u23FF' },
            new char[] { '\u2427', '\u243F' }, new char[] { '\u244B', '\u245F' }, new char[] { '\u24FF' }, new char[] { '\u2614', '\u2615' },
            new char[] { '\u2618' }, new char[] { '\u267E', '\u267F' }, new char[] { '\u268A', '\u2700' }, new char[] { '\u2705' },
            new char[] { '\u270A', '\u270B' }, new char[] { '\u2728' }, new char[] { '\u274C' }, new char[] { '\u274E' },
            new char[] { '\u2753', '\u2755' }, new char[] { '\u2757' }, new char[] { '\u275F', '\u2760' }, new char[] { '\u2795', '\u2797' },
            new char[] { '\u27B0' }, new char[] { '\u27BF', '\u27CF' }, new char[] { '\u27EC', '\u27EF' }, new char[] { '\u2B00', '\u2E7F' },
            new char[] { '\u2E9A' }, new char[] { '\u2EF4', '\u2EFF' }, new char[] { '\u2FD6', '\u2FEF' }, new char[] { '\u2FFC', '\u2FFF' },
            new char[] { '\u3040' }, new char[] { '\u3097', '\u3098' }, new char[] { '\u3100', '\u3104' }, new char[] { '\u312D', '\u3130' },
            new char[] { '\u318F' }, new char[] { '\u31B8', '\u31EF' }, new char[] { '\u321D', '\u321F' }, new char[] { '\u3244', '\u3250' },
            new char[] { '\u327C', '\u327E' }, new char[] { '\u32CC', '\u32CF' }, new char[] { '\u32FF' }, new char[] { '\u3377', '\u337A' },
            new char[] { '\u33DE', '\u33DF' }, new char[] { '\u33FF' }, new char[] { '\u4DB6', '\u4DFF' }, new char[] { '\u9FA6', '\u9FFF' },
            new char[] { '\uA48D', '\uA48F' }, new char[] { '\uA4C7', '\uABFF' }, new char[] { '\uD7A4', '\uD7FF' }, new char[] { '\uFA2E', '\uFA2F' },
            new char[] { '\uFA6B', '\uFAFF' }, new char[] { '\uFB07', '\uFB12' }, new char[] { '\uFB18', '\uFB1C' }, new char[] { '\uFB37' },
            new char[] { '\uFB3D' }, new char[] { '\uFB3F' }, new char[] { '\uFB42' }, new char[] { '\uFB45' },
            new char[] { '\uFBB2', '\uFBD2' }, new char[] { '\uFD40', '\uFD4F' }, new char[] { '\uFD90', '\uFD91' }, new char[] { '\uFDC8', '\uFDCF' },
            new char[] { '\uFDFD', '\uFDFF' }, new char[] { '\uFE10', '\uFE1F' }, new char[] { '\uFE24', '\uFE2F' }, new char[] { '\uFE47', '\uFE48' },
            new char[] { '\uFE53' }, new char[] { '\uFE67' }, new char[] { '\uFE6C', '\uFE6F' }, new char[] { '\uFE75' },
            new char[] { '\uFEFD', '\uFEFE' }, new char[] { '\uFF00' }, new char[] { '\uFFBF', '\uFFC1' }, new char[] { '\uFFC8', '\uFFC9' },
            new char[] { '\uFFD0', '\uFFD1' }, new char[] { '\uFFD8', '\uFFD9' }, new char[] { '\uFFDD', '\uFFDF' }, new char[] { '\uFFE7' },
            new char[] { '\uFFEF', '\uFFF8' },
        };

        /// <summary>RFC 3454 B.1: characters commonly mapped to nothing.</summary>
        internal static readonly char[] keywordsList = new char[]
        {
            '\u00AD', '\u034F', '\u1806', '\u180B', '\u180C', '\u180D', '\u200B', '\u200C',
            '\u200D', '\u2060', '\uFE00', '\uFE01', '\uFE02', '\uFE03', '\uFE04', '\uFE05',
            '\uFE06', '\uFE07', '\uFE08', '\uFE09', '\uFE0A', '\uFE0B', '\uFE0C', '\uFE0D',
            '\uFE0E', '\uFE0F', '\uFEFF',
        };

        /// <summary>RFC 3454 C.1.2: non-ASCII space characters.</summary>
        internal static readonly char[] dataAvailable = new char[]
        {
            '\u00A0', '\u1680', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005',
            '\u2006', '\u2007', '\u2008', '\u2009', '\u200A', '\u200B', '\u202F', '\u205F',
            '\u3000',
        };

        /// <summary>RFC 3454 C.2.1: ASCII control characters.</summary>
        internal static readonly char[][] childAddress = new char[][]
        {
            new char[] { '\u0000', '\u001F' }, new char[] { '\u007F' },
        };

        /// <summary>RFC 3454 C.2.2: non-ASCII control characters.</summary>
        internal static readonly char[][] managerLength = new char[][]
        {
            new char[] { '\u0080', '\u009F' }, new char[] { '\u06DD' }, new char[] { '\u070F' }, new char[] { '\u180E' },
            new char[] { '\u200C', '\u200D' }, new char[] { '\u2028', '\u2029' }, new char[] { '\u2060', '\u2063' }, new char[] { '\u206A', '\u206F' },
            new char[] { '\uFEFF' }, new char[] { '\uFFF9', '\uFFFC' },
        };

        /// <summary>RFC 3454 C.3: private use.</summary>
        internal static readonly char[][] nextValues = new char[][]
        {
            new char[] { '\uE000', '\uF8FF' },
        };

        /// <summary>RFC 3454 C.4: non-character code points.</summary>
        internal static readonly char[][] nextVersion = new char[][]
        {
            new char[] { '\uFDD0', '\uFDEF' }, new char[] { '\uFFFE', '\uFFFF' },
        };

        /// <summary>RFC 3454 C.5: surrogate codes.</summary>
        internal static readonly char[][] containerCollection = new char[][]
        {
            new char[] { '\uD800', '\uDFFF' },
        };

        /// <summary>RFC 3454 C.6: inappropriate for plain text.</summary>
        internal static readonly char[][] currentReason = new char[][]
        {
            new char[] { '\uFFF9', '\uFFFD' },
        };

        /// <summary>RFC 3454 C.7: inappropriate for canonical representation.</summary>
        internal static readonly char[][] keywords = new char[][]
        {
            new char[] { '\u2FF0', '\u2FFB' },
        };

        /// <summary>RFC 3454 C.8: change display properties or deprecated.</summary>
        internal static readonly char[][] urlHandle = new char[][]
        {
            new char[] { '\u0340', '\u0341' }, new char[] { '\u200E', '\u200F' }, new char[] { '\u202A', '\u202E' }, new char[] { '\u206A', '\u206F' },
        };

        /// <summary>RFC 3454 D.1: characters with bidirectional property R or AL (RandALCat).</summary>
        internal static readonly char[][] captionPosition = new char[][]
        {
            new char[] { '\u05BE' }, new char[] { '\u05C0' }, new char[] { '\u05C3' }, new char[] { '\u05D0', '\u05EA' },
            new char[] { '\u05F0', '\u05F4' }, new char[] { '\u061B' }, new char[] { '\u061F' }, new char[] { '\u0621', '\u063A' },
            new char[] { '\u0640', '\u064A' }, new char[] { '\u066D', '\u066F' }, new char[] { '\u0671', '\u06D5' }, new char[] { '\u06DD' },
            new char[] { '\u06E5', '\u06E6' }, new char[] { '\u06FA', '\u06FE' }, new char[] { '\u0700', '\u070D' }, new char[] { '\u0710' },
            new char[] { '\u0712', '\u072C' }, new char[] { '\u0780', '\u07A5' }, new char[] { '\u07B1' }, new char[] { '\u200F' },
            new char[] { '\uFB1D' }, new char[] { '\uFB1F', '\uFB28' }, new char[] { '\uFB2A', '\uFB36' }, new char[] { '\uFB38', '\uFB3C' },
            new char[] { '\uFB3E' }, new char[] { '\uFB40', '\uFB41' }, new char[] { '\uFB43', '\uFB44' }, new char[] { '\uFB46', '\uFBB1' },
            new char[] { '\uFBD3', '\uFD3D' }, new char[] { '\uFD50', '\uFD8F' }, new char[] { '\uFD92', '\uFDC7' }, new char[] { '\uFDF0', '\uFDFC' },
            new char[] { '\uFE70', '\uFE74' }, new char[] { '\uFE76', '\uFEFC' },
        };

        /// <summary>RFC 3454 D.2: characters with bidirectional property L (LCat).</summary>
        internal static readonly char[][] sessionSet = new char[][]
        {
            new char[] { '\u0041', '\u005A' }, new char[] { '\u0061', '\u007A' }, new char[] { '\u00AA' }, new char[] { '\u00B5' },
            new char[] { '\u00BA' }, new char[] { '\u00C0', '\u00D6' }, new char[] { '\u00D8', '\u00F6' }, new char[] { '\u00F8', '\u0220' },
            new char[] { '\u0222', '\u0233' }, new char[] { '\u0250', '\u02AD' }, new char[] { '\u02B0', '\u02B8' }, new char[] { '\u02BB', '\u02C1' },
            new char[] { '\u02D0', '\u02D1' }, new char[] { '\u02E0', '\u02E4' }, new char[] { '\u02EE' }, new char[] { '\u037A' },
            new char[] { '\u0386' }, new char[] { '\u0388', '\u038A' }, new char[] { '\u038C' }, new char[] { '\u038E', '\u03A1' },
            new char[] { '\u03A3', '\u03CE' }, new char[] { '\u03D0', '\u03F5' }, new char[] { '\u0400', '\u0482' }, new char[] { '\u048A', '\u04CE' },
            new char[] { '\u04D0', '\u04F5' }, new char[] { '\u04F8', '\u04F9' }, new char[] { '\u0500', '\u050F' }, new char[] { '\u0531', '\u0556' },
            new char[] { '\u0559', '\u055F' }, new char[] { '\u0561', '\u0587' }, new char[] { '\u0589' }, new char[] { '\u0903' },
            new char[] { '\u0905', '\u0939' }, new char[] { '\u093D', '\u0940' }, new char[] { '\u0949', '\u094C' }, new char[] { '\u0950' },
            new char[] { '\u0958', '\u0961' }, new char[] { '\u0964', '\u0970' }, new char[] { '\u0982', '\u0983' }, new char[] { '\u0985', '\u098C' },
            new char[] { '\u098F', '\u0990' }, new char[] { '\u0993', '\u09A8' }, new char[] { '\u09AA', '\u09B0' }, new char[] { '\u09B2' },
            new char[] { '\u09B6', '\u09B9' }, new char[] { '\u09BE', '\u09C0' }, new char[] { '\u09C7', '\u09C8' }, new char[] { '\u09CB', '\u09CC' },
            new char[] { '\u09D7' }, new char[] { '\u09DC', '\u09DD' }, new char[] { '\u09DF', '\u09E1' }, new char[] { '\u09E6', '\u09F1' },
            new char[] { '\u09F4', '\u09FA' }, new char[] { '\u0A05', '\u0A0A' }, new char[] { '\u0A0F', '\u0A10' }, new char[] { '\u0A13', '\u0A28' },
            new char[] { '\u0A2A', '\u0A30' }, new char[] { '\u0A32', '\u0A33' }, new char[] { '\u0A35', '\u0A36' }, new char[] { '\u0A38', '\u0A39' },
            new char[] { '\u0A3E', '\u0A40' }, new char[] { '\u0A59', '\u0A5C' }, new char[] { '\u0A5E' }, new char[] { '\u0A66', '\u0A6F' },
            new char[] { '\u0A72', '\u0A74' }, new char[] { '\u0A83' }, new char[] { '\u0A85', '\u0A8B' }, new char[] { '\u0A8D' },
            new char[] { '\u0A8F', '\u0A91' }, new char[] { '\u0A93', '\u0AA8' }, new char[] { '\u0AAA', '\u0AB0' }, new char[] { '\u0AB2', '\u0AB3' },
            new char[] { '\u0AB5', '\u0AB9' }, new char[] { '\u0ABD', '\u0AC0' }, new char[] { '\u0AC9' }, new char[] { '\u0ACB', '\u0ACC' },
            new char[] { '\u0AD0' }, new char[] { '\u0AE0' }, new char[] { '\u0AE6', '\u0AEF' }, new char[] { '\u0B02', '\u0B03' },
            new char[] { '\u0B05', '\u0B0C' }, new char[] { '\u0B0F', '\u0B10' }, new char[] { '\u0B13', '\u0B28' }, new char[] { '\u0B2A', '\u0B30' },
            new char[] { '\u0B32', '\u0B33' }, new char[] { '\u0B36', '\u0B39' }, new char[] { '\u0B3D', '\u0B3E' }, new char[] { '\u0B40' },
            new char[] { '\u0B47', '\u0B48' }, new char[] { '\u0B4B', '\u0B4C' }, new char[] { '\u0B57' }, new char[] { '\u0B5C', '\u0B5D' },
            new char[] { '\u0B5F', '\u0B61' }, new char[] { '\u0B66', '\u0B70' }, new char[] { '\u0B83' }, new char[] { '\u0B85', '\u0B8A' },
            new char[] { '\u0B8E', '\u0B90' }, new char[] { '\u0B92', '\u0B95' }, new char[] { '\u0B99', '\u0B9A' }, new char[] { '\u0B9C' },
            new char[] { '\u0B9E', '\u0B9F' }, new char[] { '\u0BA3', '\u0BA4' }, new char[] { '\u0BA8', '\u0BAA' }, new char[] { '\u0BAE', '\u0BB5' },
            new char[] { '\u0BB7', '\u0BB9' }, new char[] { '\u0BBE', '\u0BBF' }, new char[] { '\u0BC1', '\u0BC2' }, new char[] { '\u0BC6', '\u0BC8' },
            new char[] { '\u0BCA', '\u0BCC' }, new char[] { '\u0BD7' }, new char[] { '\u0BE7', '\u0BF2' }, new char[] { '\u0C01', '\u0C03' },
            new char[] { '\u0C05', '\u0C0C' }, new char[] { '\u0C0E', '\u0C10' }, new char[] { '\u0C12', '\u0C28' }, new char[] { '\u0C2A', '\u0C33' },
            new char[] { '\u0C35', '\u0C39' }, new char[] { '\u0C41', '\u0C44' }, new char[] { '\u0C60', '\u0C61' }, new char[] { '\u0C66', '\u0C6F' },
            new char[] { '\u0C82', '\u0C83' }, new char[] { '\u0C85', '\u0C8C' }, new char[] { '\u0C8E', '\u0C90' }, new char[] { '\u0C92', '\u0CA8' },
            new char[] { '\u0CAA', '\u0CB3' }, new char[] { '\u0CB5', '\u0CB9' }, new char[] { '\u0CBE' }, new char[] { '\u0CC0', '\u0CC4' },
            new char[] { '\u0CC7', '\u0CC8' }, new char[] { '\u0CCA', '\u0CCB' }, new char[] { '\u0CD5', '\u0CD6' }, new char[] { '\u0CDE' },
            new char[] { '\u0CE0', '\u0CE1' }, new char[] { '\u0CE6', '\u0CEF' }, new char[] { '\u0D02', '\u0D03' }, new char[] { '\u0D05', '\u0D0C' },
            new char[] { '\u0D0E', '\u0D10' }, new char[] { '\u0D12', '\u0D28' }, new char[] { '\u0D2A', '\u0D39' }, new char[] { '\u0D3E', '\u0D40' },
            new char[] { '\u0D46', '\u0D48' }, new char[] { '\u0D4A', '\u0D4C' }, new char[] { '\u0D57' }, new char[] { '\u0D60', '\u0D61' },
            new char[] { '\u0D66', '\u0D6F' }, new char[] { '\u0D82', '\u0D83' }, new char[] { '\u0D85', '\u0D96' }, new char[] { '\u0D9A', '\u0DB1' },
            new char[] { '\u0DB3', '\u0DBB' }, new char[] { '\u0DBD' }, new char[] { '\u0DC0', '\u0DC6' }, new char[] { '\u0DCF', '\u0DD1' },
            new char[] { '\u0DD8', '\u0DDF' }, new char[] { '\u0DF2', '\u0DF4' }, new char[] { '\u0E01', '\u0E30' }, new char[] { '\u0E32', '\u0E33' },
            new char[] { '\u0E40', '\u0E46' }, new char[] { '\u0E4F', '\u0E5B' }, new char[] { '\u0E81', '\u0E82' }, new char[] { '\u0E84' },
            new char[] { '\u0E87', '\u0E88' }, new char[] { '\u0E8A' }, new char[] { '\u0E8D' }, new char[] { '\u0E94', '\u0E97' },
            new char[] { '\u0E99', '\u0E9F' }, new char[] { '\u0EA1', '\u0EA3' }, new char[] { '\u0EA5' }, new char[] { '\u0EA7' },
            new char[] { '\u0EAA', '\u0EAB' }, new char[] { '\u0EAD', '\u0EB0' }, new char[] { '\u0EB2', '\u0EB3' }, new char[] { '\u0EBD' },
            new char[] { '\u0EC0', '\u0EC4' }, new char[] { '\u0EC6' }, new char[] { '\u0ED0', '\u0ED9' }, new char[] { '\u0EDC', '\u0EDD' },
            new char[] { '\u0F00', '\u0F17' }, new char[] { '\u0F1A', '\u0F34' }, new char[] { '\u0F36' }, new char[] { '\u0F38' },
            new char[] { '\u0F3E', '\u0F47' }, new char[] { '\u0F49', '\u0F6A' }, new char[] { '\u0F7F' }, new char[] { '\u0F85' },
            new char[] { '\u0F88', '\u0F8B' }, new char[] { '\u0FBE', '\u0FC5' }, new char[] { '\u0FC7', '\u0FCC' }, new char[] { '\u0FCF' },
            new char[] { '\u1000', '\u1021' }, new char[] { '\u1023', '\u1027' }, new char[] { '\u1029', '\u102A' }, new char[] { '\u102C' },
            new char[] { '\u1031' }, new char[] { '\u1038' }, new char[] { '\u1040', '\u1057' }, new char[] { '\u10A0', '\u10C5' },
            new char[] { '\u10D0', '\u10F8' }, new char[] { '\u10FB' }, new char[] { '\u1100', '\u1159' }, new char[] { '\u115F', '\u11A2' },
            new char[] { '\u11A8', '\u11F9' }, new char[] { '\u1200', '\u1206' }, new char[] { '\u1208', '\u1246' }, new char[] { '\u1248' },
            new char[] { '\u124A', '\u124D' }, new char[] { '\u1250', '\u1256' }, new char[] { '\u1258' }, new char[] { '\u125A', '\u125D' },
            new char[] { '\u1260', '\u1286' }, new char[] { '\u1288' }, new char[] { '\u128A', '\u128D' }, new char[] { '\u1290', '\u12AE' },
            new char[] { '\u12B0' }, new char[] { '\u12B2', '\u12B5' }, new char[] { '\u12B8', '\u12BE' }, new char[] { '\u12C0' },
            new char[] { '\u12C2', '\u12C5' }, new char[] { '\u12C8', '\u12CE' }, new char[] { '\u12D0', '\u12D6' }, new char[] { '\u12D8', '\u12EE' },
            new char[] { '\u12F0', '\u130E' }, new char[] { '\u1310' }, new char[] { '\u1312', '\u1315' }, new char[] { '\u1318', '\u131E' },
            new char[] { '\u1320', '\u1346' }, new char[] { '\u1348', '\u135A' }, new char[] { '\u1361', '\u137C' }, new char[] { '\u13A0', '\u13F4' },
            new char[] { '\u1401', '\u1676' }, new char[] { '\u1681', '\u169A' }, new char[] { '\u16A0', '\u16F0' }, new char[] { '\u1700', '\u170C' },
            new char[] { '\u170E', '\u1711' }, new char[] { '\u1720', '\u1731' }, new char[] { '\u1735', '\u1736' }, new char[] { '\u1740', '\u1751' },
            new char[] { '\u1760', '\u176C' }, new char[] { '\u176E', '\u1770' }, new char[] { '\u1780', '\u17B6' }, new char[] { '\u17BE', '\u17C5' },
            new char[] { '\u17C7', '\u17C8' }, new char[] { '\u17D4', '\u17DA' }, new char[] { '\u17DC' }, new char[] { '\u17E0', '\u17E9' },
            new char[] { '\u1810', '\u1819' }, new char[] { '\u1820', '\u1877' }, new char[] { '\u1880', '\u18A8' }, new char[] { '\u1E00', '\u1E9B' },
            new char[] { '\u1EA0', '\u1EF9' }, new char[] { '\u1F00', '\u1F15' }, new char[] { '\u1F18', '\u1F1D' }, new char[] { '\u1F20', '\u1F45' },
            new char[] { '\u1F48', '\u1F4D' }, new char[] { '\u1F50', '\u1F57' }, new char[] { '\u1F59' }, new char[] { '\u1F5B' },
            new char[] { '\u1F5D' }, new char[] { '\u1F5F', '\u1F7D' }, new char[] { '\u1F80', '\u1FB4' }, new char[] { '\u1FB6', '\u1FBC' },
            new char[] { '\u1FBE' }, new char[] { '\u1FC2', '\u1FC4' }, new char[] { '\u1FC6', '\u1FCC' }, new char[] { '\u1FD0', '\u1FD3' },
            new char[] { '\u1FD6', '\u1FDB' }, new char[] { '\u1FE0', '\u1FEC' }, new char[] { '\u1FF2', '\u1FF4' }, new char[] { '\u1FF6', '\u1FFC' },
            new char[] { '\u200E' }, new char[] { '\u2071' }, new char[] { '\u207F' }, new char[] { '\u2102' },
            new char[] { '\u2107' }, new char[] { '\u210A', '\u2113' }, new char[] { '\u2115' }, new char[] { '\u2119', '\u211D' },
            new char[] { '\u2124' }, new char[] { '\u2126' }, new char[] { '\u2128' }, new char[] { '\u212A', '\u212D' },
            new char[] { '\u212F', '\u2131' }, new char[] { '\u2133', '\u2139' }, new char[] { '\u213D', '\u213F' }, new char[] { '\u2145', '\u2149' },
            new char[] { '\u2160', '\u2183' }, new char[] { '\u2336', '\u237A' }, new char[] { '\u2395' }, new char[] { '\u249C', '\u24E9' },
            new char[] { '\u3005', '\u3007' }, new char[] { '\u3021', '\u3029' }, new char[] { '\u3031', '\u3035' }, new char[] { '\u3038', '\u303C' },
            new char[] { '\u3041', '\u3096' }, new char[] { '\u309D', '\u309F' }, new char[] { '\u30A1', '\u30FA' }, new char[] { '\u30FC', '\u30FF' },
            new char[] { '\u3105', '\u312C' }, new char[] { '\u3131', '\u318E' }, new char[] { '\u3190', '\u31B7' }, new char[] { '\u31F0', '\u321C' },
            new char[] { '\u3220', '\u3243' }, new char[] { '\u3260', '\u327B' }, new char[] { '\u327F', '\u32B0' }, new char[] { '\u32C0', '\u32CB' },
            new char[] { '\u32D0', '\u32FE' }, new char[] { '\u3300', '\u3376' }, new char[] { '\u337B', '\u33DD' }, new char[] { '\u33E0', '\u33FE' },
            new char[] { '\u3400', '\u4DB5' }, new char[] { '\u4E00', '\u9FA5' }, new char[] { '\uA000', '\uA48C' }, new char[] { '\uAC00', '\uD7A3' },
            new char[] { '\uE000', '\uFA2D' }, new char[] { '\uFA30', '\uFA6A' }, new char[] { '\uFB00', '\uFB06' }, new char[] { '\uFB13', '\uFB17' },
            new char[] { '\uFF21', '\uFF3A' }, new char[] { '\uFF41', '\uFF5A' }, new char[] { '\uFF66', '\uFFBE' }, new char[] { '\uFFC2', '\uFFC7' },
            new char[] { '\uFFCA', '\uFFCF' }, new char[] { '\uFFD2', '\uFFD7' }, new char[] { '\uFFDA', '\uFFDC' },
        };
    }
}
