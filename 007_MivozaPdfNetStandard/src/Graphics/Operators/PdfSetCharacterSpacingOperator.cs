/*
 * Holds a single character-spacing value and writes it before the "Tc" opcode. The value is stored
 * unchecked and starts at 0.
 */
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfSetCharacterSpacingOperator : PdfContentStreamOperator
    {
        private double characterSpacing;

        public PdfSetCharacterSpacingOperator()
            : base(PdfContentStreamOperatorType.SetCharacterSpacing)
        {
        }

        public PdfSetCharacterSpacingOperator(double characterSpacing)
            : base(PdfContentStreamOperatorType.SetCharacterSpacing)
        {
            this.characterSpacing = characterSpacing;
        }

        public double CharacterSpacing
        {
            get
            {
                return characterSpacing;
            }
            set
            {
                characterSpacing = value;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            // The single value is still passed as an array because the shared writer takes a
            // sequence of reals.
            PluginSite.WriteReals(output, new[] { characterSpacing });
            base.WriteOperator(output);
        }
    }
}
