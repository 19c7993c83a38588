/*
 * Turns a stream of lexer tokens into PDF COS values: numbers, names, strings, booleans, nulls,
 * references, arrays, dictionaries, and indirect objects with optional stream data.
 * ParseIndirectObject reads the object header and then hands off to ParseArray or ParseDictionary,
 * which call each other recursively for nested values. Strings are decrypted through the current
 * security handler, keyed by the object and generation numbers passed down the recursion. The
 * lexer writes each token into a caller-supplied buffer that every step reuses, so a value is
 * decoded or copied before the next read. Failures are reported by returning null, which callers
 * pass up instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
  /// <summary>
  /// Holds one stream, a lexer reading from it, and a security handler; every parse method works on
  /// that shared stream position.
  /// </summary>
  internal class BitmapAttribute
  {
    /// <summary>
    /// Read both by the lexer and directly by ParseIndirectObject and ReadStreamData, so the raw
    /// reads start wherever the last token left the position.
    /// </summary>
    private PdfStream stream;
    
    /// <summary>
    /// ReadToken puts the token's bytes at the start of the given buffer, reports its kind through
    /// the out parameter, and returns a negative length on failure.
    /// </summary>
    private ProjectInvoker lexer;
    
    /// <summary>
    /// Used for every string and stream decryption; starts as a WindowSerializer and can be
    /// replaced through SecurityHandler before parsing encrypted content.
    /// </summary>
    private Mivoza.Pdf.Core.Security.PdfSecurityHandler securityHandler;

        internal BitmapAttribute(PdfStream stream)
        {
            this.stream = stream;
            this.lexer = new ProjectInvoker(stream);
            this.securityHandler = new WindowSerializer();
        }

        internal PdfStream Stream
        {
            get
            {
                return this.stream;
            }
        }

        internal ProjectInvoker Lexer
        {
            get
            {
                return this.lexer;
            }
        }

        internal Mivoza.Pdf.Core.Security.PdfSecurityHandler SecurityHandler
        {
            get
            {
                return this.securityHandler;
            }
            set
            {
                this.securityHandler = value;
            }
        }

        /// <summary>
        /// Lets deeply nested arrays and dictionaries end in a null result instead of a stack
        /// overflow: EnsureSufficientExecutionStack throws when too little stack is left, and that
        /// is turned into false.
        /// </summary>
        private static bool HasStackRoom()
        {
            try
            {
                RuntimeHelpers.EnsureSufficientExecutionStack();
                return true;
            }
            catch (InsufficientExecutionStackException)
            {
                return false;
            }
        }

        /// <summary>
        /// Called after the opening token has already been consumed, and returns when the
        /// childVersion token arrives. Nested arrays and dictionaries recurse. A negative token
        /// length, an unknown token or a bad reference returns null for the whole array.
        /// </summary>
        internal PdfCosArray ParseArray(byte[] buffer, long objectNumber, int generation)
        {
            if (!HasStackRoom())
                return null;
            // Integer tokens are held back in first and second, with pending counting how many are
            // held, because a following colorLength token turns the pair into a ProjectAttribute
            // instead of two numbers.
            int first = 0;
            int second = 0;
            int pending = 0;
            DatabaseTree tokenType;
            int length;
            PdfCosArray pdfCosArray = new PdfCosArray();
            while (true)
            {
                length = this.lexer.ReadToken(buffer, out tokenType);
                if (length < 0)
                    return null;
                switch (tokenType)
                {
                    case DatabaseTree.propStoreID:
                    case DatabaseTree.colorLength:
                        break;
                    // Any token that is not an integer or colorLength flushes the held integers as
                    // plain numbers first, so their order in the array is kept. Example: integers
                    // 1 and 0 followed by colorLength give ProjectAttribute(1, 0); a lone trailing
                    // 5 is held and added as a number when childVersion closes the array.
                    default:
                        if (pending > 0)
                            pdfCosArray.Add(new PdfCosNumber((double)first));
                        if (pending > 1)
                            pdfCosArray.Add(new PdfCosNumber((double)second));
                        pending = 0;
                        break;
                }
                if (tokenType == default(DatabaseTree) && pending == 2)
                {
                    pdfCosArray.Add(new PdfCosNumber((double)first));
                    first = second;
                    --pending;
                }
                switch (tokenType)
                {
                    case DatabaseTree.childVersion:
                        // A freshly built array is marked unmodified so that parsing alone does
                        // not count as an edit.
                        pdfCosArray.IsModified = false;
                        return pdfCosArray;
                    case DatabaseTree.propStoreID:
                        if (pending == 0)
                            first = (int)ProjectTable.ParseNumber(buffer, 0, length);
                        if (pending == 1)
                            second = (int)ProjectTable.ParseNumber(buffer, 0, length);
                        ++pending;
                        continue;
                    case DatabaseTree.colorLength:
                        // A colorLength token needs exactly two held integers; with one or none
                        // the array is rejected.
                        if (pending != 2)
                            return null;
                        pdfCosArray.Add(new ProjectAttribute(first, second));
                        pending = 0;
                        continue;
                    case DatabaseTree.addressCache:
                        // The same object and generation numbers are passed down, so strings
                        // inside nested values are decrypted with the outer object's key.
                        PdfCosArray nestedArray = this.ParseArray(buffer, objectNumber, generation);
                        if (nestedArray == null)
                            return null;
                        pdfCosArray.Add(nestedArray);
                        continue;
                    case DatabaseTree.captionPosition:
                        PdfCosDictionary nestedDictionary = this.ParseDictionary(buffer, objectNumber, generation);
                        if (nestedDictionary == null)
                            return null;
                        pdfCosArray.Add(nestedDictionary);
                        continue;
                    case DatabaseTree.valuesLength:
                        // Name tokens are decoded without the slash, so it is prefixed before
                        // looking up the shared PdfCosName.
                        pdfCosArray.Add(PdfNames.GetMatchingName("/" + NetworkToken.Instance.Decode(buffer, 0, length)));
                        continue;
                    case DatabaseTree.keywordsList:
                        pdfCosArray.Add(new PdfCosNumber(ProjectTable.ParseNumber(buffer, 0, length)));
                        continue;
                    case DatabaseTree.versionSet:
                        // The token is copied to an array of exactly its length, because the
                        // shared buffer is larger and is overwritten by the next ReadToken.
                        byte[] encrypted = new byte[length];
                        Array.Copy(buffer, encrypted, length);
                        byte[] decrypted = this.securityHandler.DecryptObjectData(encrypted, (int)objectNumber, generation);
                        // Inside arrays a failed decryption still adds a string, built from zero
                        // bytes, so element positions are not lost.
                        if (decrypted == null)
                            decrypted = new byte[0];
                        PdfCosString pdfCosString = new PdfCosString(ProjectTable.DecodeTextString(decrypted, 0, decrypted.Length));
                        pdfCosString.BinaryValue = decrypted;
                        pdfCosArray.Add(pdfCosString);
                        continue;
                    case DatabaseTree.filterDisposed:
                        pdfCosArray.Add(new PdfCosBoolean(true));
                        continue;
                    case DatabaseTree.childData:
                        pdfCosArray.Add(new PdfCosBoolean(false));
                        continue;
                    case DatabaseTree.childAddress:
                        pdfCosArray.Add(PdfCosNull.OpenActivity);
                        continue;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Wraps the entry map from ParseDictionaryEntries; the opening token must already have
        /// been read.
        /// </summary>
        internal PdfCosDictionary ParseDictionary(byte[] buffer, long objectNumber, int generation)
        {
            return new PdfCosDictionary(this.ParseDictionaryEntries(buffer, objectNumber, generation));
        }

        /// <summary>
        /// Reads key and value pairs until a sessionSet token, or a two-byte token of bytes 73 and
        /// 68, which ends the map without being consumed further. A key that is not a name token, a
        /// negative length, or a bad value returns null. A repeated key keeps the last value.
        /// </summary>
        internal Dictionary<PdfCosName, PdfCosObject> ParseDictionaryEntries(byte[] buffer, long objectNumber, int generation)
        {
            if (!HasStackRoom())
                return null;
            DatabaseTree tokenType;
            string key = null;
            PdfCosObject pdfCosObject;
            int length;
            bool repeat;
            Dictionary<PdfCosName, PdfCosObject> dictionary = new Dictionary<PdfCosName, PdfCosObject>();
            while (true)
            {
                length = this.lexer.ReadToken(buffer, out tokenType);
                if (length < 0)
                    return null;
                repeat = true;
                // The inner loop allows a token that has already been read to be handled again as
                // the start of the next entry without calling ReadToken.
                while (repeat)
                {
                    repeat = false;
                    if (tokenType == DatabaseTree.sessionSet)
                        return dictionary;
                    if (tokenType == DatabaseTree.currentReason && length == 2 && buffer[0] == 73 && buffer[1] == 68)
                        return dictionary;
                    if (tokenType != DatabaseTree.valuesLength)
                        return null;
                    key = NetworkToken.Instance.Decode(buffer, 0, length);
                    length = this.lexer.ReadToken(buffer, out tokenType);
                    if (length < 0)
                        return null;
                    switch (tokenType)
                    {
                        case DatabaseTree.addressCache:
                            pdfCosObject = this.ParseArray(buffer, objectNumber, generation);
                            if (pdfCosObject == null)
                                return null;
                            break;
                        case DatabaseTree.captionPosition:
                            pdfCosObject = this.ParseDictionary(buffer, objectNumber, generation);
                            if (pdfCosObject == null)
                                return null;
                            break;
                        case DatabaseTree.valuesLength:
                            pdfCosObject = PdfNames.GetMatchingName("/" + NetworkToken.Instance.Decode(buffer, 0, length));
                            break;
                        case DatabaseTree.keywordsList:
                            pdfCosObject = new PdfCosNumber(ProjectTable.ParseNumber(buffer, 0, length));
                            break;
                        case DatabaseTree.versionSet:
                            byte[] encrypted = new byte[length];
                            Array.Copy(buffer, encrypted, length);
                            // Unlike in arrays, a failed decryption here stores an empty
                            // PdfCosString created by the parameterless constructor.
                            byte[] decrypted = this.securityHandler.DecryptObjectData(encrypted, (int)objectNumber, generation);
                            if (decrypted != null)
                            {
                                PdfCosString pdfCosString = new PdfCosString(ProjectTable.DecodeTextString(decrypted, 0, decrypted.Length));
                                pdfCosString.BinaryValue = decrypted;
                                pdfCosObject = pdfCosString;
                            }
                            else
                                pdfCosObject = new PdfCosString();
                            break;
                        case DatabaseTree.filterDisposed:
                            pdfCosObject = new PdfCosBoolean(true);
                            break;
                        case DatabaseTree.childData:
                            pdfCosObject = new PdfCosBoolean(false);
                            break;
                        case DatabaseTree.childAddress:
                            pdfCosObject = PdfCosNull.OpenActivity;
                            break;
                        case DatabaseTree.propStoreID:
                            // An integer value needs one token of lookahead to tell a plain number
                            // from a reference made of number, generation and colorLength.
                            long number = (long)ProjectTable.ParseNumber(buffer, 0, length);
                            length = this.lexer.ReadToken(buffer, out tokenType);
                            if (length < 0)
                                return null;
                            // The lookahead token already ends the map or begins the next key, so
                            // the number is stored now. repeat is set and the inner loop
                            // continues, so that token is processed as the next step instead of
                            // being lost. Example: a key with value 12 followed by a name token
                            // stores 12, and the name becomes the next key.
                            if (tokenType == DatabaseTree.sessionSet ||
                                tokenType == DatabaseTree.valuesLength ||
                                (tokenType == DatabaseTree.currentReason && length == 2 && buffer[0] == 73 && buffer[1] == 68))
                            {
                                PdfCosName numberName = PdfNames.GetMatchingName("/" + key);
                                dictionary[numberName] = new PdfCosNumber((double)number);
                                repeat = true;
                                continue;
                            }
                            // Only a second integer followed by colorLength makes a reference; any
                            // other sequence after the first integer rejects the dictionary.
                            if (tokenType == default(DatabaseTree))
                            {
                                long referenceGeneration = (long)ProjectTable.ParseNumber(buffer, 0, length);
                                length = this.lexer.ReadToken(buffer, out tokenType);
                                if (length < 0)
                                    return null;
                                if (tokenType == DatabaseTree.colorLength)
                                {
                                    pdfCosObject = new ProjectAttribute((int)number, (int)referenceGeneration);
                                    break;
                                }
                            }
                            return null;
                        default:
                            return null;
                    }
                    // Entries with an empty key are parsed but not stored.
                    if (key != null && key.Length > 0)
                    {
                        PdfCosName matchingName = PdfNames.GetMatchingName("/" + key);
                        dictionary[matchingName] = pdfCosObject;
                    }
                    key = null;
                    pdfCosObject = null;
                }
            }
        }

        /// <summary>
        /// Parses a single value without an object header. Nested content is parsed with object and
        /// generation 0, and top-level string tokens are decoded without any decryption.
        /// </summary>
        internal PdfCosObject ParseObject(byte[] buffer, int objectNumber)
        {
            DatabaseTree tokenType;
            PdfCosObject pdfCosObject = null;
            int length = this.lexer.ReadToken(buffer, out tokenType);
            if (length < 0)
                return null;
            switch (tokenType)
            {
                case DatabaseTree.addressCache:
                    pdfCosObject = this.ParseArray(buffer, 0L, 0);
                    if (pdfCosObject == null)
                        return null;
                    break;
                case DatabaseTree.captionPosition:
                    Dictionary<PdfCosName, PdfCosObject> dictionary = this.ParseDictionaryEntries(buffer, 0L, 0);
                    if (dictionary == null)
                        return null;
                    // Only a dictionary takes on the given object number, set both as ViewTextFile
                    // and as OriginalObjectNumber.
                    PdfCosDictionaryContainer dictionaryContainer = new PdfCosDictionaryContainer(dictionary);
                    dictionaryContainer.ViewTextFile = objectNumber;
                    dictionaryContainer.OriginalObjectNumber = objectNumber;
                    pdfCosObject = dictionaryContainer;
                    break;
                case DatabaseTree.valuesLength:
                    pdfCosObject = PdfNames.GetMatchingName("/" + NetworkToken.Instance.Decode(buffer, 0, length));
                    break;
                case DatabaseTree.propStoreID:
                // Both numeric token kinds become plain numbers here, because no lookahead for
                // references is done.
                case DatabaseTree.keywordsList:
                    pdfCosObject = new PdfCosNumber(ProjectTable.ParseNumber(buffer, 0, length));
                    break;
                case DatabaseTree.versionSet:
                    pdfCosObject = new PdfCosString(ProjectTable.DecodeTextString(buffer, 0, length));
                    break;
                case DatabaseTree.filterDisposed:
                    pdfCosObject = new PdfCosBoolean(true);
                    break;
                case DatabaseTree.childData:
                    pdfCosObject = new PdfCosBoolean(false);
                    break;
                case DatabaseTree.childAddress:
                    // A new PdfCosNull is created here, while the other parse methods use the
                    // shared PdfCosNull.OpenActivity.
                    pdfCosObject = new PdfCosNull();
                    break;
                default:
                    return null;
            }
            return pdfCosObject;
        }

        /// <summary>
        /// Expects two integers and a propStoreInitialized token before the value. After the value
        /// it checks the next token, and a managerLength token means stream data follows.
        /// Dictionaries come back as containers, or as streams, that carry the object and
        /// generation numbers.
        /// </summary>
        internal PdfCosObject ParseIndirectObject(byte[] buffer)
        {
            PdfCosObject pdfCosObject = null;
            long objectNumber = 0;
            int generation = 0;
            long dataOffset = 0;
            DatabaseTree tokenType;
            Mivoza.Pdf.Core.PdfBlockStream streamData = null;
            int length = this.lexer.ReadToken(buffer, out tokenType);
            if (length < 0)
                return null;
            if (tokenType != default(DatabaseTree))
                return null;
            // The object number is cast to int when parsed, even though it is stored in a long.
            objectNumber = (int)ProjectTable.ParseNumber(buffer, 0, length);
            length = this.lexer.ReadToken(buffer, out tokenType);
            if (length < 0)
                return null;
            if (tokenType != default(DatabaseTree))
                return null;
            generation = (int)ProjectTable.ParseNumber(buffer, 0, length);
            length = this.lexer.ReadToken(buffer, out tokenType);
            if (length < 0)
                return null;
            if (tokenType != DatabaseTree.propStoreInitialized)
                return null;
            length = this.lexer.ReadToken(buffer, out tokenType);
            if (length < 0)
                return null;
            // flag records that the token after the value was already read during lookahead, so it
            // is not read a second time.
            bool flag = false;
            switch (tokenType)
            {
                case DatabaseTree.addressCache:
                    pdfCosObject = this.ParseArray(buffer, objectNumber, generation);
                    if (pdfCosObject == null)
                        return null;
                    break;
                case DatabaseTree.captionPosition:
                    pdfCosObject = this.ParseDictionary(buffer, objectNumber, generation);
                    if (pdfCosObject == null)
                        return null;
                    break;
                case DatabaseTree.valuesLength:
                    pdfCosObject = PdfNames.GetMatchingName("/" + NetworkToken.Instance.Decode(buffer, 0, length));
                    break;
                case DatabaseTree.keywordsList:
                    pdfCosObject = new PdfCosNumber(ProjectTable.ParseNumber(buffer, 0, length));
                    break;
                case DatabaseTree.versionSet:
                    byte[] encrypted = new byte[length];
                    Array.Copy(buffer, encrypted, length);
                    byte[] decrypted = this.securityHandler.DecryptObjectData(encrypted, (int)objectNumber, generation);
                    // A string that fails to decrypt becomes the shared null object, not an empty
                    // string as in arrays and dictionaries.
                    pdfCosObject = decrypted == null ? (PdfCosObject)PdfCosNull.OpenActivity : new PdfCosString(ProjectTable.DecodeTextString(decrypted, 0, decrypted.Length));
                    break;
                case DatabaseTree.filterDisposed:
                    pdfCosObject = new PdfCosBoolean(true);
                    break;
                case DatabaseTree.childData:
                    pdfCosObject = new PdfCosBoolean(false);
                    break;
                case DatabaseTree.childAddress:
                    pdfCosObject = PdfCosNull.OpenActivity;
                    break;
                case DatabaseTree.propStoreID:
                    int number = (int)ProjectTable.ParseNumber(buffer, 0, length);
                    length = this.lexer.ReadToken(buffer, out tokenType);
                    if (length < 0)
                        return null;
                    // After an integer value, a managerLength or dataAvailable token means the
                    // integer stands alone; that token is kept in tokenType for the stream check
                    // below.
                    if (tokenType == DatabaseTree.managerLength || tokenType == DatabaseTree.dataAvailable)
                    {
                        pdfCosObject = new PdfCosNumber((double)number);
                        flag = true;
                        break;
                    }
                    if (tokenType == default(DatabaseTree))
                    {
                        int referenceGeneration = (int)ProjectTable.ParseNumber(buffer, 0, length);
                        length = this.lexer.ReadToken(buffer, out tokenType);
                        if (length < 0)
                            return null;
                        if (tokenType == DatabaseTree.colorLength)
                        {
                            pdfCosObject = new ProjectAttribute(number, referenceGeneration);
                            break;
                        }
                    }
                    return null;
                // A dataAvailable token in the value position gives a null object and counts as
                // the token after the value.
                case DatabaseTree.dataAvailable:
                    pdfCosObject = PdfCosNull.OpenActivity;
                    flag = true;
                    break;
                default:
                    return null;
            }
            if (!flag)
            {
                length = this.lexer.ReadToken(buffer, out tokenType);
                if (length < 0)
                    return null;
            }
            if (tokenType == DatabaseTree.managerLength)
            {
                // Spaces (32) after the stream keyword are skipped. A carriage return (13) is then
                // followed by a peeked line feed (10), which is consumed only if present, so the
                // data offset points at the first data byte.
                int nextByte = this.stream.ReadByte();
                while (nextByte == 32)
                    nextByte = this.stream.ReadByte();
                if (nextByte == 13)
                {
                    nextByte = this.stream.Peek();
                    if (nextByte == 10)
                        nextByte = this.stream.ReadByte();
                }
                // Recorded before any data is read, so it marks where the raw stream bytes begin
                // in the stream.
                dataOffset = this.stream.Position;
                // A missing /Length gives -1, which skips reading the data and leaves streamData
                // null while dataOffset is still set.
                int streamLength = (pdfCosObject as PdfCosDictionary).GetKeyValueAsInt("/Length", -1);
                if (streamLength >= 0)
                {
                    streamData = this.ReadStreamData(streamLength, (int)objectNumber, generation, Mivoza.Pdf.Core.Security.PdfStandardSecurityHandler.ForStream(this.securityHandler, pdfCosObject as PdfCosDictionary), buffer);
                }
            }
            else
                dataOffset = 0L;
            if (pdfCosObject.Type == PdfCosObjectType.Dictionary)
            {
                PdfCosDictionaryContainer dictionaryContainer;
                // A non-zero dataOffset is what tells a stream apart from a plain dictionary,
                // since it is reset to 0 when no managerLength token follows.
                if (dataOffset > 0L)
                {
                    dictionaryContainer = ((PdfCosDictionary)pdfCosObject).ToStream();
                    ((PdfCosStream)dictionaryContainer).InternalStream = streamData;
                    ((PdfCosStream)dictionaryContainer).DataOffset = dataOffset;
                }
                else
                    dictionaryContainer = ((PdfCosDictionary)pdfCosObject).ToDictionaryContainer();
                dictionaryContainer.ViewTextFile = objectNumber;
                dictionaryContainer.OriginalObjectNumber = objectNumber;
                dictionaryContainer.GenerationNumber = generation;
                pdfCosObject = dictionaryContainer;
            }
            return pdfCosObject;
        }

        /// <summary>
        /// Copies up to length bytes from the current stream position into a new PdfBlockStream,
        /// using the caller's buffer as scratch space, so the lexer's last token bytes are
        /// overwritten.
        /// </summary>
        internal Mivoza.Pdf.Core.PdfBlockStream ReadStreamData(
          int length,
          int objectNumber,
          int generation,
          Mivoza.Pdf.Core.Security.PdfSecurityHandler handler,
          byte[] buffer)
        {
            int requested = 0;
            int count = 0;
            Mivoza.Pdf.Core.PdfBlockStream pdfBlockStream = new Mivoza.Pdf.Core.PdfBlockStream();
            do
            {
                // Each read asks for at most one buffer's worth. Example: length 10000 with a
                // 4096-byte buffer requests 4096, 4096 and then 1808.
                requested = buffer.Length < length ? buffer.Length : length;
                count = this.stream.Read(buffer, 0, requested);
                pdfBlockStream.Write(buffer, 0, count);
                length -= count;
            }
            while (length > 0 && requested == count);
            // Rewound so that the handler decrypts from the first byte written.
            pdfBlockStream.Position = 0L;
            // The as cast gives null if the handler returns a stream that is not a PdfBlockStream.
            pdfBlockStream = handler.DecryptObjectData((System.IO.Stream)pdfBlockStream, objectNumber, generation) as Mivoza.Pdf.Core.PdfBlockStream;
            return pdfBlockStream;
        }
  }
}
