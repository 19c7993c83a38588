/*
 * Evaluates PDF Type 4 calculator functions. The stream's decoded bytes are turned once into a
 * flat list of Instruction objects, and Execute runs that list against an OperandStack. Calculate
 * clamps each input to its Domain pair and pushes it, parses the program if needed, and executes
 * from position 0. It then pops the outputs in reverse and clamps each to its Range pair.
 * Conditionals compile into four reserved slots (operator, else jump, then jump, end jump) ahead
 * of the then body, and each body ends with a return instruction that stops the nested Execute
 * call.
 */
using Mivoza.Pdf;
using Mivoza.Pdf.NetStandard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    /// <summary>
    /// This class represents specialized stream that can store PostScript calculator function.
    /// </summary>
    /// <remarks>
    /// <para>
    /// For more information see section 7.10.5 - Type 4 (PostScript Calculator) Function of PDF Specifications (version 1.7 or 2.0).
    /// <br/>
    /// In general this is operator based language, operands are pushed to stack operators take one or more operands from the stack evaluation.
    /// Result is pushed back to the stack for further operations.
    /// Evaluation stops when the program is finished or runs out of the stream.
    /// </para>
    /// <para>
    /// Keywords supported by the functions are:
    /// </para>
    /// <code>
    /// <![CDATA[
    ///            ABS ADD   AND   ATAN  BITSHIFT
    ///            CEILING   COPY  COS   CVI
    ///            CVR       DIV   DUP   EQ
    ///            EXCH      EXP   FALSE FLOOR
    ///            GE        GT    IDIV  INDEX
    ///            LE        LN    LOG   LT
    ///            MOD       MUL   NE    NEG
    ///            NOT       OR    POP   ROLL
    ///            ROUND     SIN   SQRT  SUB
    ///            TRUE      TRUNCATE      XOR
    ///            IF        IFELSE        RETURN
    /// ]]>
    /// </code>
    /// <br/>
    /// note: Operators that depend on global state are not included (QUIT.)
    /// </remarks>
    public class PdfPostScriptFunction : PdfFunction
    {

        /// <summary>
        /// Flat instruction list filled by ParseBlock through recursion and only read by Execute.
        /// Jump values are positions within this same list, so entries must not be inserted or
        /// removed after parsing. Null means the program has not been parsed yet.
        /// </summary>
        private List<Instruction> program;

        /// <summary>
        /// Wraps an existing function dictionary and parses its program right away, so later
        /// Calculate calls run the stream content read here.
        /// </summary>
        internal PdfPostScriptFunction(PdfCosDictionary dictionary) : base(dictionary)
        {
            ParseProgram();
        }

        /// <summary>
        /// Creates new instance of the <see cref="PdfPostScriptFunction"/> class.
        /// </summary>
        public PdfPostScriptFunction() : base(new PdfCosStream())
        {
            // Marks the new empty stream as a Type 4 function. The program stays null and is
            // parsed on the first Calculate.
            CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(4);
        }

        /// <summary>
        /// Creates new instance of the <see cref="PdfPostScriptFunction"/> class.
        /// </summary>
        /// <param name="postScript">Stream with PostScript calculator function.</param>
        public PdfPostScriptFunction(byte[] postScript)
            : this()
        {
            // Goes through the setter, which rejects null before storing the bytes in the
            // underlying stream.
            PostScript = postScript;
            CosDictionary[PdfNames.FunctionType] = new PdfCosNumber(4);
        }

        /// <summary>
        /// Operator instructions store a position in this array, and Execute looks the name up
        /// again by that position, so parsing and running agree as long as both use this array.
        /// Array.IndexOf returns -1 for a name not listed here, which ParseBlock treats as a parse
        /// failure.
        /// </summary>
        private static string[] operators = new string[]{"abs","add","and","atan",
                    "bitshift","ceiling","copy","cos","cvi","cvr","div","dup","eq",
                    "exch","exp","false","floor","ge","gt","idiv","index","le","ln",
                    "log","lt","mod","mul","ne","neg","not","or","pop","roll","round",
                    "sin","sqrt","sub","true","truncate","xor","if","ifelse","return"};

        /// <summary>
        /// Gets or sets PostScript calculator function stream.
        /// </summary>
        public byte[] PostScript
        {
            // Returns the stream's stored bytes, whereas ParseProgram reads the decoded stream.
            // Both rely on CosDictionary being a PdfCosStream.
            get { return (CosDictionary as PdfCosStream).Stream; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Stream", "Stream cannot be null.");
                }
                (CosDictionary as PdfCosStream).Stream = value;
            }
        }

        /// <summary>
        /// Builds the instruction list at most once. After the first call program is non-null, so
        /// the list reflects the stream content at that time. The top-level ParseBlock call reads
        /// tokens until the lexer reports a negative length.
        /// </summary>
        internal void ParseProgram()
        {
            if (program == null)
            {
                program = new List<Instruction>();
                // One scratch buffer serves every ReadToken call in the recursion. Each token is
                // consumed as a number or a decoded name before the next read overwrites it.
                byte[] buffer = new byte[64];
                ProjectInvoker lexer = new ProjectInvoker((CosDictionary as PdfCosStream).DecodedStream);
                bool parsed = ParseBlock(lexer, buffer);
            }
        }

        /// <summary>
        /// Performs calculation on specified input returns result. This is internal method currently public w/o public documentation due to its volatility.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override double[] Calculate(double[] input)
        {
            OperandStack stack = new OperandStack();
            double value;
            int i;
            int inputCount = NumberOfInputs;
            int outputCount = NumberOfOutputs;
            double[] output = new double[outputCount];
            double[] domain = Domain;
            double[] range = Range;
            for (i = 0; i < inputCount; i++)
            {
                // Only the first NumberOfInputs inputs are used, and each is clamped to its Domain
                // pair. With Domain [0 1], an input of 1.5 is pushed as 1 and -0.2 as 0.
                value = input[i] > domain[2 * i + 1] ? domain[2 * i + 1] : input[i] < domain[2 * i] ? domain[2 * i] : input[i];
                stack.PushNumber(value);
            }
            // Objects made by the public constructors have not parsed yet, so the first Calculate
            // builds their program here.
            ParseProgram();
            // Runs from position 0. Leading None placeholder slots and Jump slots are stepped over
            // by Execute.
            Execute(stack, 0);
            // Outputs are popped from the top, so the last value left on the stack fills the last
            // output. With two outputs, Range [0 1 0 1] and a stack ending 0.2 1.4, output[1] gets
            // 1 (clamped) and output[0] gets 0.2. An empty stack yields 0 through PopNumber.
            for (i = (outputCount - 1); i >= 0; i--)
            {
                value = stack.PopNumber();
                output[i] = (value > range[2 * i + 1]) ? (range[(2 * i) + 1]) : (value < range[2 * i]) ? range[2 * i] : value;
            }
            return output;
        }

        /// <summary>
        /// Appends one block's instructions to program. It returns true only when the block ends
        /// with a windowCount token, after adding a return instruction. It returns false when
        /// tokens run out, on a keywords token, on an unknown name or token kind, or on a malformed
        /// conditional. Instructions added before a failure stay in program.
        /// </summary>
        private bool ParseBlock(ProjectInvoker lexer, byte[] buffer)
        {
            bool success = true;
            int length = 0;
            DatabaseTree tokenType = DatabaseTree.childAddress;
            Instruction instruction = null;
            int blockStart = -1;
            int thenStart = -1;
            int elseStart = -1;
            while (success)
            {
                // ReadToken fills buffer and reports the token kind. A negative length means no
                // more tokens.
                length = lexer.ReadToken(buffer, out tokenType);
                if (length < 0)
                {
                    success = false;
                    break;
                }
                switch (tokenType)
                {
                    case DatabaseTree.keywords:
                        success = false;
                        break;
                    // Both token kinds are read as numeric literals with ProjectTable.ParseNumber
                    // and stored as Number instructions.
                    case DatabaseTree.propStoreID:
                    case DatabaseTree.keywordsList:
                        double number = ProjectTable.ParseNumber(buffer, 0, length);
                        instruction = new Instruction(InstructionKind.Number, number);
                        this.program.Add(instruction);
                        break;
                    // Opens a nested block: four placeholder slots are reserved at blockStart, and
                    // the body starts after them at thenStart. Example: an outer block holds dup 0
                    // lt, then an inner block holding neg, then if. The outer slots take positions
                    // 0-3, then dup 4, 0 5, lt 6. The inner block reserves 7-10, neg goes to 11
                    // and its return to 12. On if, slot 7 becomes the operator, slot 9 jumps to 11
                    // and slot 10 to 13, the next free position.
                    case DatabaseTree.messageHandle:
                        // Reset so an else position from an earlier conditional in this block
                        // cannot carry over into this one.
                        elseStart = -1;
                        blockStart = this.program.Count;
                        this.program.Add(new Instruction());
                        this.program.Add(new Instruction());
                        this.program.Add(new Instruction());
                        this.program.Add(new Instruction());
                        thenStart = this.program.Count;
                        success = ParseBlock(lexer, buffer);
                        if (success)
                        {
                            // After the first body, the next token decides the form. Another block
                            // means an else body for ifelse; otherwise the token must be the
                            // keyword itself.
                            length = lexer.ReadToken(buffer, out tokenType);
                            if (length < 0)
                            {
                                success = false;
                            }
                            else
                            {
                                if (tokenType == DatabaseTree.messageHandle)
                                {
                                    elseStart = this.program.Count;
                                    success = ParseBlock(lexer, buffer);
                                    if (!success)
                                    {
                                        break;
                                    }
                                    length = lexer.ReadToken(buffer, out tokenType);
                                    if (length < 0)
                                    {
                                        success = false;
                                        break;
                                    }
                                }
                                // A name token must close the conditional. Its text is decoded,
                                // and only if or ifelse is accepted.
                                if (tokenType == DatabaseTree.currentReason)
                                {
                                    string keyword = NetworkToken.Instance.Decode(buffer, 0, length);
                                    if (keyword == "if")
                                    {
                                        // An if followed by a second body is rejected.
                                        if (elseStart >= 0)
                                        {
                                            success = false;
                                        }
                                        else
                                        {
                                            // Layout for if: slot 0 holds the operator, slot 1
                                            // stays None, slot 2 holds the then-body start, and
                                            // slot 3 holds the position after the body, where
                                            // execution resumes.
                                            this.program[blockStart].Kind = InstructionKind.Operator;
                                            this.program[blockStart].Value = Array.IndexOf(operators, "if");
                                            this.program[blockStart + 2].Kind = InstructionKind.Jump;
                                            this.program[blockStart + 2].Value = thenStart;
                                            this.program[blockStart + 3].Kind = InstructionKind.Jump;
                                            this.program[blockStart + 3].Value = this.program.Count;
                                        }
                                    }
                                    else if (keyword == "ifelse")
                                    {
                                        // ifelse without a second body is rejected.
                                        if (elseStart < 0)
                                        {
                                            success = false;
                                        }
                                        else
                                        {
                                            // For ifelse, slot 1 points at the second body read
                                            // and slot 2 at the first. This matches the PostScript
                                            // order proc1 proc2 ifelse, where proc1 runs on true.
                                            this.program[blockStart].Kind = InstructionKind.Operator;
                                            this.program[blockStart].Value = Array.IndexOf(operators, "ifelse");
                                            this.program[blockStart + 1].Kind = InstructionKind.Jump;
                                            this.program[blockStart + 1].Value = elseStart;
                                            this.program[blockStart + 2].Kind = InstructionKind.Jump;
                                            this.program[blockStart + 2].Value = thenStart;
                                            this.program[blockStart + 3].Kind = InstructionKind.Jump;
                                            this.program[blockStart + 3].Value = this.program.Count;
                                        }
                                    }
                                    else
                                    {
                                        success = false;
                                    }
                                }
                                else
                                {
                                    success = false;
                                }
                            }
                        }
                        break;
                    // A closing token appends a return, so the nested Execute call that starts at
                    // this block stops here instead of running into the instructions that follow.
                    case DatabaseTree.windowCount:
                        instruction = new Instruction();
                        instruction.Kind = InstructionKind.Operator;
                        instruction.Value = Array.IndexOf(operators, "return");
                        this.program.Add(instruction);
                        return true;
                    // A bare name must appear in operators, and its index is stored as the
                    // instruction value.
                    case DatabaseTree.currentReason:
                        string name = NetworkToken.Instance.Decode(buffer, 0, length);
                        int operatorIndex = Array.IndexOf(operators, name);
                        if (operatorIndex < 0)
                        {
                            success = false;
                        }
                        else
                        {
                            instruction = new Instruction(InstructionKind.Operator, operatorIndex);
                            this.program.Add(instruction);
                        }
                        break;
                    default:
                        success = false;
                        break;
                }
            }
            return success;
        }

        /// <summary>
        /// Runs instructions from start until it reaches a return, an unknown operator or the end
        /// of the list. Conditionals recurse: the chosen body runs in a nested call that ends at
        /// that body's return, and this call then continues at the position stored in slot 3. None
        /// and Jump instructions are stepped over.
        /// </summary>
        private void Execute(OperandStack stack, int start)
        {
            int intA = 0;
            int intB = 0;
            double numA = 0;
            double numB = 0;
            bool boolA = true;
            bool boolB = true;
            int index = start;
            while (index < this.program.Count)
            {
                switch (this.program[index].Kind)
                {
                    case InstructionKind.Number:
                        stack.PushNumber(this.program[index].Value);
                        break;
                    case InstructionKind.Operator:
                        // Value holds the operator's index in operators, cast back to int.
                        string name = PdfPostScriptFunction.operators[(int)this.program[index].Value];
                        switch (name)
                        {
                            case "abs":
                                stack.PushNumber(Math.Abs(stack.PopNumber()));
                                break;
                            case "add":
                                numA = stack.PopNumber();
                                numB = stack.PopNumber();
                                stack.PushNumber(numA + numB);
                                break;
                            // and, or, xor and not pick boolean or bitwise behavior from the type
                            // of the top item only. Numbers are cast to int first, so 6.9 3 and
                            // computes 6 & 3 = 2.
                            case "and":
                                if (stack.IsBooleanOnTop)
                                {
                                    boolA = stack.PopBoolean();
                                    boolB = stack.PopBoolean();
                                    stack.PushBoolean(boolA & boolB);
                                }
                                else
                                {
                                    intA = (int)stack.PopNumber();
                                    intB = (int)stack.PopNumber();
                                    stack.PushNumber(intA & intB);
                                }
                                break;
                            // The result is in degrees within [0, 360). Numerator 1 and
                            // denominator -1 give 135, while -1 and 0 give -90, which is shifted
                            // to 270.
                            case "atan":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                numA = (Math.Atan2(numA, numB) * 180) / Math.PI;
                                if (numA < 0)
                                {
                                    numA += 360;
                                }
                                stack.PushNumber(numA);
                                break;
                            // A positive shift moves left. A negative shift moves right through an
                            // unsigned cast, so zeros enter from the left: 8 -2 bitshift gives 2.
                            case "bitshift":
                                intB = (int)stack.PopNumber();
                                intA = (int)stack.PopNumber();
                                if (intB > 0)
                                {
                                    stack.PushNumber(intA << intB);
                                }
                                else if (intB < 0)
                                {
                                    stack.PushNumber(((uint)intA >> -intB));
                                }
                                else
                                {
                                    stack.PushNumber(intA);
                                }
                                break;
                            case "ceiling":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Ceiling(numA));
                                break;
                            case "copy":
                                stack.Copy();
                                break;
                            // Angles are in degrees for both cos and sin: 60 cos is 0.5 up to
                            // floating-point rounding.
                            case "cos":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Cos((numA * Math.PI) / 180));
                                break;
                            // The int cast truncates toward zero, so -2.7 becomes -2. cvr pushes
                            // the same value back, since every number is stored as a double.
                            case "cvi":
                                stack.PushNumber((int)stack.PopNumber());
                                break;
                            case "cvr":
                                stack.PushNumber(stack.PopNumber());
                                break;
                            // Pops the divisor, then the dividend: 7 2 div pushes 3.5. Division by
                            // zero follows double rules and gives infinity or NaN rather than
                            // throwing.
                            case "div":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushNumber(numA / numB);
                                break;
                            case "dup":
                                stack.Dup();
                                break;
                            // Comparisons use PopNumber, so booleans compare as 1 or 0; true 1 eq
                            // gives true.
                            case "eq":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushBoolean(numA == numB);
                                break;
                            case "exch":
                                stack.Exch();
                                break;
                            case "exp":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Pow(numA, numB));
                                break;
                            case "false":
                                stack.PushBoolean(false);
                                break;
                            case "floor":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Floor(numA));
                                break;
                            case "ge":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushBoolean(numA >= numB);
                                break;
                            case "gt":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushBoolean(numA > numB);
                                break;
                            // idiv and mod cast both operands to int and use C# integer rules. -7
                            // 2 idiv gives -3, and -7 3 mod gives -1 because the sign follows the
                            // dividend. A zero divisor throws DivideByZeroException.
                            case "idiv":
                                intB = (int)stack.PopNumber();
                                intA = (int)stack.PopNumber();
                                stack.PushNumber(intA / intB);
                                break;
                            case "index":
                                stack.Index();
                                break;
                            case "le":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushBoolean(numA <= numB);
                                break;
                            case "ln":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Log(numA));
                                break;
                            case "log":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Log10(numA));
                                break;
                            case "lt":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushBoolean(numA < numB);
                                break;
                            case "mod":
                                intB = (int)stack.PopNumber();
                                intA = (int)stack.PopNumber();
                                stack.PushNumber(intA % intB);
                                break;
                            case "mul":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushNumber(numA * numB);
                                break;
                            case "ne":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushBoolean(!(numA == numB));
                                break;
                            case "neg":
                                numA = stack.PopNumber();
                                stack.PushNumber(-numA);
                                break;
                            case "not":
                                if (stack.IsBooleanOnTop)
                                {
                                    boolA = stack.PopBoolean();
                                    stack.PushBoolean(!boolA);
                                }
                                else
                                {
                                    intA = (int)stack.PopNumber();
                                    stack.PushNumber(~intA);
                                }
                                break;
                            case "or":
                                if (stack.IsBooleanOnTop)
                                {
                                    boolA = stack.PopBoolean();
                                    boolB = stack.PopBoolean();
                                    stack.PushBoolean(boolA | boolB);
                                }
                                else
                                {
                                    intA = (int)stack.PopNumber();
                                    intB = (int)stack.PopNumber();
                                    stack.PushNumber(intA | intB);
                                }
                                break;
                            // Discards the top item whatever its type.
                            case "pop":
                                stack.PopNumber();
                                break;
                            // Pops j (the shift amount) and then n (the item count) before
                            // rolling.
                            case "roll":
                                intB = (int)stack.PopNumber();
                                intA = (int)stack.PopNumber();
                                stack.Roll(intA, intB);
                                break;
                            // Math.Round without a mode rounds halves to even: 2.5 gives 2 and 3.5
                            // gives 4.
                            case "round":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Round(numA));
                                break;
                            case "sin":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Sin((numA * Math.PI) / 180));
                                break;
                            case "sqrt":
                                numA = stack.PopNumber();
                                stack.PushNumber(Math.Sqrt(numA));
                                break;
                            case "sub":
                                numB = stack.PopNumber();
                                numA = stack.PopNumber();
                                stack.PushNumber(numA - numB);
                                break;
                            case "true":
                                stack.PushBoolean(true);
                                break;
                            // Truncates toward zero through an int cast, the same as cvi.
                            case "truncate":
                                numA = stack.PopNumber();
                                stack.PushNumber((int)numA);
                                break;
                            case "xor":
                                if (stack.IsBooleanOnTop)
                                {
                                    boolA = stack.PopBoolean();
                                    boolB = stack.PopBoolean();
                                    stack.PushBoolean(boolA ^ boolB);
                                }
                                else
                                {
                                    intA = (int)stack.PopNumber();
                                    intB = (int)stack.PopNumber();
                                    stack.PushNumber(intA ^ intB);
                                }
                                break;
                            // Slot 2 leads into the then body. Afterwards index is set one before
                            // the end position because the loop's index++ then lands on it.
                            case "if":
                                //if operator is processed here.
                                boolA = stack.PopBoolean();
                                if (boolA)
                                {
                                    Execute(stack, (int)(this.program[index + 2].Value));
                                }
                                index = (int)(this.program[index + 3].Value) - 1;
                                break;
                            case "ifelse":
                                //ifelse is processed here
                                boolA = stack.PopBoolean();
                                if (boolA)
                                {
                                    Execute(stack, (int)(this.program[index + 2].Value));
                                }
                                else
                                {
                                    Execute(stack, (int)(this.program[index + 1].Value));
                                }
                                index = (int)(this.program[index + 3].Value) - 1;
                                break;
                            // Ends this call, which for a nested body hands control back to the if
                            // or ifelse that started it.
                            case "return":
                            default:
                                return;
                        }
                        break;
                    default:
                        break;
                }
                index++;
            }
        }

        /// <summary>
        /// One program entry. Value holds the literal for Number, the operators index for Operator
        /// and a target position for Jump. The parameterless constructor makes a None placeholder
        /// with value 0, which ParseBlock may fill in later.
        /// </summary>
        private class Instruction
        {
            private InstructionKind kind;
            private double value;

            internal Instruction() { }

            internal Instruction(InstructionKind kind, double value)
            {
                this.kind = kind;
                this.value = value;
            }

            internal InstructionKind Kind
            {
                get { return this.kind; }
                set { this.kind = value; }
            }

            internal double Value
            {
                get { return this.value; }
                set { this.value = value; }
            }

            /// <summary>
            /// Formats as kind:value, for example Number:2 or Operator:10.
            /// </summary>
            public virtual string Describe()
            {
                return string.Format("{0}:{1}", this.kind, this.value);
            }
        }

        /// <summary>
        /// Typed operand stack kept in two parallel lists, values and types, with type 1 for
        /// numbers and 0 for booleans. count always equals the length of both lists. Booleans are
        /// stored as 1 or 0, so number pops and boolean pops read the same slot.
        /// </summary>
        private class OperandStack
        {
            private List<double> values;
            private List<byte> types;
            private int count;

            internal OperandStack()
            {
                this.values = new List<double>();
                this.types = new List<byte>();
                this.count = 0;
            }

            internal void PushNumber(double value)
            {
                this.values.Add(value);
                this.types.Add(1);
                this.count++;
            }

            internal void PushBoolean(bool value)
            {
                this.values.Add(value ? 1 : 0);
                this.types.Add(0);
                this.count++;
            }

            /// <summary>
            /// Returns 0 on an empty stack instead of throwing. The item's type is not checked, so
            /// a boolean comes back as 1 or 0.
            /// </summary>
            internal double PopNumber()
            {
                if (this.count <= 0) return 0;
                double value = this.values[this.count - 1];
                this.values.RemoveAt(this.count - 1);
                this.types.RemoveAt(this.count - 1);
                this.count--;
                return value;
            }

            /// <summary>
            /// Duplicates the top value together with its type, and does nothing on an empty stack.
            /// </summary>
            internal void Dup()
            {
                if (this.count <= 0) return;
                this.values.Add(this.values[this.count - 1]);
                this.types.Add(this.types[this.count - 1]);
                this.count++;
            }

            /// <summary>
            /// Swaps the top two items and their types, and needs at least two items.
            /// </summary>
            internal void Exch()
            {
                if (this.count <= 1) return;
                double top = this.values[this.count - 1];
                double below = this.values[this.count - 2];
                this.values[this.count - 1] = below;
                this.values[this.count - 2] = top;
                byte topType = this.types[this.count - 1];
                byte belowType = this.types[this.count - 2];
                this.types[this.count - 1] = belowType;
                this.types[this.count - 2] = topType;
            }

            /// <summary>
            /// Pops n and pushes a copy of the item n places below the new top. With a b c on the
            /// stack, 0 index copies c and 2 index copies a.
            /// </summary>
            internal void Index()
            {
                int position = (int)this.PopNumber();
                this.values.Add(this.values[this.count - position - 1]);
                this.types.Add(this.types[this.count - position - 1]);
                this.count++;
            }

            /// <summary>
            /// Pops n and pushes copies of the top n items in order: a b c with 2 copy gives a b c
            /// b c. An n of 0 adds nothing.
            /// </summary>
            internal void Copy()
            {
                int copyCount = (int)this.PopNumber();
                int first = this.values.Count - copyCount;
                for (int i = 0; i < copyCount; i++)
                {
                    this.values.Add(this.values[first + i]);
                    this.types.Add(this.types[first + i]);
                    this.count++;
                }
            }

            /// <summary>
            /// Any value above zero reads as true, so a number 0.5 counts as true. An empty stack
            /// gives false.
            /// </summary>
            internal bool PopBoolean()
            {
                if (this.count <= 0) return false;
                double value = this.values[this.count - 1];
                this.values.RemoveAt(this.count - 1);
                this.types.RemoveAt(this.count - 1);
                this.count--;
                return (value > 0);
            }

            /// <summary>
            /// Returns false on an empty stack, so the logical operators then take their integer
            /// branch.
            /// </summary>
            internal bool IsBooleanOnTop
            {
                get
                {
                    if (this.count <= 0) return false;
                    return (this.types[this.count - 1] == 0);
                }
            }

            /// <summary>
            /// Rotates the top n items j steps toward the top. Each pass moves the top item down to
            /// position count - n and shifts the others up one, so a b c with 3 1 roll gives c a b.
            /// A negative j becomes n - (|j| mod n) passes, so 3 -1 roll gives b c a. n is capped
            /// at the stack size, and an n of 0 does nothing.
            /// </summary>
            internal void Roll(int n, int j)
            {
                if (n == 0) return;
                if (n > this.values.Count) n = this.values.Count;
                if (j >= 0)
                {
                    j %= n; //trim n
                }
                else
                {
                    j = (-j) % n;         //make j positive and < n
                    if (j != 0)
                    {
                        j = n - j;                       //int j rolling to the left
                    }
                }

                for (int i = 0; i < j; i++)
                {
                    double value = this.values[this.count - 1];
                    byte type = this.types[this.count - 1];
                    for (int k = (this.count - 1); k > (this.count - n); k--)
                    {
                        this.values[k] = this.values[k - 1];
                        this.types[k] = this.types[k - 1];
                    }
                    this.values[this.count - n] = value;
                    this.types[this.count - n] = type;
                }
            }
        }

        /// <summary>
        /// None marks a reserved slot that is not yet filled or the unused slot 1 of if. Execute
        /// steps over None and Jump, and only the if and ifelse operators read Jump targets.
        /// </summary>
        private enum InstructionKind : int
        {
            None = 0,
            Number,
            Operator,
            Jump
        }
    }
}
