using System;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents content in which you can use inline or block formatting elements to create complex chunks of text.
    /// </summary>
    public class PdfFlowTextContent : PdfFlowContent
    {
        private PdfFormattedContent _formattedContent;
        private int _fitState;
        private int _widthUsedCountForGetContentHeight;

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Pdf.FlowDocument.PdfFlowTextContent"/> class.
        /// </summary>
        /// <param name="formattedContent">Formatted text content.</param>
        /// <exception cref="System.ArgumentNullException">Parameter formattedContent cannot be null.</exception>
        public PdfFlowTextContent(PdfFormattedContent formattedContent)
        {
            if(formattedContent == null)
            {
                throw new ArgumentNullException("formattedContent");
            }

            _formattedContent = formattedContent;
            if(formattedContent.IsSplited == false)
            {
                formattedContent.ClearWordWrapState();
            }

            _widthUsedCountForGetContentHeight = 0;
        }   

        internal PdfFormattedContent FormattedHeadingText { get { return _formattedContent; } }   


        /// <summary>
        /// Determines the height of the flow content for the specified width.
        /// </summary>
        /// <returns>Return height of the content.</returns>
        /// <param name="width">Specified width.</param>
        public override double GetContentHeight(double width)
        {
            if(widthForContentHeight != width)
            {
                //if we have different width, then we need to re-calculate
                widthForContentHeight = width;


                double dummyHeightAvailable = 0;
                PdfVisualRectangle[] dummyBounds = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

                BeginLayout();

                //calculate bounds that will fit all content in the specified width
                int found = Layout(0.0, 0.0, width, 999999999.0, dummyBounds, ref dummyHeightAvailable);

                _widthUsedCountForGetContentHeight = 0;

                contentHeight = dummyBounds[2].Height;
            }

            return contentHeight;
        }

        internal override PdfFlowContent[] Split(double outerWidth, double outerHeight)
        {
            
            PdfFlowContent[] fitContent = new PdfFlowContent[2];


            double dummyHeightAvailable = 0;
            PdfVisualRectangle[] dummyBounds = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

            BeginLayout();

            
            int found = Layout(0.0, 0.0, outerWidth, outerHeight, dummyBounds, ref dummyHeightAvailable);

            _widthUsedCountForGetContentHeight = 0;


            if (found == 1) //it fits
            {
                fitContent[0] = this;
                fitContent[1] = null;
            }

            else if (found == 0)    //content doesnt fit, but some part of it can fit onto the same page, so do split
            {


                PdfFormattedContent formattedContent = new PdfFormattedContent(_formattedContent);

                
                //splits, first part fits on the same box
                PdfFormattedContent formattedContent1 = formattedContent.SplitByBox(dummyBounds[0].Width, dummyBounds[0].Height, true);

                //try split, if it doesnt fit then the whole content goes to the next box

                if (formattedContent1 != null)
                {
                    
                        
                        {
                            if (formattedContent1.FittedBlocks[formattedContent1.FittedBlocks.Count - 1].IsParagraphEnd)
                            {
                                formattedContent1.FittedBlocks[formattedContent1.FittedBlocks.Count - 1].SourceParagraph.SpacingAfter = 0.0;                                
                            }
                        }

                    
                    fitContent[0] = new PdfFlowTextContent(formattedContent1);
                    fitContent[1] = new PdfFlowTextContent(formattedContent);
                }
                else
                {

                    fitContent[0] = null;
                    fitContent[1] = this;
                }
            }
            else
            {
                fitContent[0] = null;
                fitContent[1] = this;
            }

            return fitContent;
            
        }



        internal override void BeginLayout()
        {
            _widthUsedCountForGetContentHeight = 0;
        }

        internal override int Layout(double left, double top, double width, double height, PdfVisualRectangle[] childData, ref double heightAvailable)
        {
            _widthUsedCountForGetContentHeight++;
            heightAvailable = 0.0;



            PdfVisualRectangle outerBounds = childData[2];
            PdfVisualRectangle innerBounds = childData[1];
            PdfVisualRectangle contentBounds = childData[0];

            outerBounds.Left = left;
            outerBounds.Top = top;
            outerBounds.Width = width;
            outerBounds.Height = height;

            innerBounds.Left = left + OuterMargins.Left;
            innerBounds.Top = top + OuterMargins.Top;
            innerBounds.Width = width;
            innerBounds.Height = height;

            contentBounds.Left = left + OuterMargins.Left + InnerMargins.Left;
            contentBounds.Top = top + OuterMargins.Top + InnerMargins.Top;
            contentBounds.Width = width;
            contentBounds.Height = height;


            double innerWidth = width - OuterMargins.Left - OuterMargins.Right;
            innerBounds.Width = innerWidth;


            double innerHeight = height;


            _formattedContent.Wrap(innerWidth - InnerMargins.Left - InnerMargins.Right);
            contentBounds.Width = innerWidth - InnerMargins.Left - InnerMargins.Right;



            double contentHeight = innerHeight;


            double heightForDecrease = 0.0;
            double heightForIncrease = 0.0;

            if (_widthUsedCountForGetContentHeight == 1)
            {
                //first pass, the top margins reduce the available height
                innerHeight = height - OuterMargins.Top;
                
                heightForIncrease = OuterMargins.Top;

                innerBounds.Height = innerHeight;

                contentHeight = innerHeight - InnerMargins.Top;
                contentBounds.Height = contentHeight;

                heightForDecrease = InnerMargins.Top;

                heightAvailable = OuterMargins.Top;
            }

            double preferredHeight = _formattedContent.Height;


            if (preferredHeight <= contentHeight || Math.Abs(preferredHeight - contentHeight) < 0.001)
            {
                _fitState = 1;

                contentBounds.Height = preferredHeight;
                innerBounds.Height = preferredHeight + heightForDecrease + InnerMargins.Bottom;
                if(innerBounds.Height > innerHeight)
                {
                    innerBounds.Height = innerHeight;
                }
                outerBounds.Height = innerBounds.Height + heightForIncrease + OuterMargins.Bottom;
                if(outerBounds.Height > height)
                {
                    outerBounds.Height = height;
                }

                heightAvailable += OuterMargins.Bottom;

            }
            else
            {
                double dummyHeightAvailable = 0.0;

                int partiallyFit = _formattedContent.CountFittedLines(contentHeight, out dummyHeightAvailable);
                if (partiallyFit > 0)  //this checks if we removed all of the text (too big and it cant fit on the page)
                {
                    contentBounds.Height = dummyHeightAvailable;
                    innerBounds.Height = contentHeight + heightForDecrease;
                    
                    _fitState = 0;
                }
                else
                {
                    _fitState = -1; //none of text was fitted
                    _widthUsedCountForGetContentHeight = 0;//do the repass next time
                }
            }

            if (_widthUsedCountForGetContentHeight > 1)
            {
                //if we are on pass 2+, all bounds start at the top
                contentBounds.Top = top;
                innerBounds.Top = top;
                outerBounds.Top = top;
                
            }
            

            heightAvailable = heightAvailable + innerBounds.Height;

            return _fitState;

        }

        internal override void Draw(PdfGraphics graphics, double left, double top, double width, double height, PdfVisualRectangle[] childData)
        {
            PdfFormattedContent formattedContentFitted = null;

            if(_fitState == 1)
            {
                //fits on the same page
                formattedContentFitted = _formattedContent;
            }
            else if(_fitState == 0)
            {
                //part of text fits on the same page, overflow part goes on the next page
                formattedContentFitted = _formattedContent.SplitByBox(childData[0].Width, childData[0].Height, true);
                
            }
            

            if(formattedContentFitted != null)
            {
                if (Background != null)
                {
                    graphics.DrawRectangle(Background, childData[1].Left, childData[1].Top, childData[1].Width, childData[1].Height);
                }


                graphics.DrawFormattedContent(formattedContentFitted, childData[0].Left, childData[0].Top);
            }
            

        }

        /// <summary>
        /// Returns the text represented by the flow content.
        /// </summary>
        /// <returns>The text.</returns>
        public override String ToString()
        {
            return _formattedContent.ToString();
        }
    }
}
