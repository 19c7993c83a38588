using System;
using System.Globalization;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
  /// <summary>
  /// The checked normal appearance lives in the inherited appearance field; the other five
  /// appearances are held in the fields below.
  /// </summary>
  public class PdfCheckWidget : PdfFieldWidget
  {
    /// <summary>
    /// -1 means the export value itself is the on-state name; otherwise the on-state name is "/"
    /// plus this index into options.
    /// </summary>
    private int optionIndex;
    /// <summary>
    /// The parent's /Opt array; it is set only by the dictionary constructor and stays null for
    /// widgets created in code.
    /// </summary>
    private PdfCosArray options;
    protected string exportValue;
    private PdfAnnotationAppearance uncheckedNormalAppearance;
    private PdfAnnotationAppearance checkedRolloverAppearance;
    private PdfAnnotationAppearance uncheckedRolloverAppearance;
    private PdfAnnotationAppearance checkedDownAppearance;
    private PdfAnnotationAppearance uncheckedDownAppearance;

    public PdfCheckWidget()
    {
      this.exportValue = "Yes";
      this.optionIndex = -1;
    }

    /// <summary>
    /// Takes the first /N key other than /Off as the export value. Example: keys "/Off" and "/1"
    /// with a parent /Opt of ["A","B"] give exportValue "B" and optionIndex 1, while without /Opt
    /// the export value stays "1".
    /// </summary>
    internal PdfCheckWidget(PdfCosDictionary dictionary)
      : base(dictionary)
    {
      this.exportValue = "Yes";
      this.optionIndex = -1;
      PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.AP] as PdfCosDictionary;
      if (viewProcess == null)
        return;
      PdfCosDictionary pdfCosDictionary1 = viewProcess[PdfNames.N] as PdfCosDictionary;
      if (pdfCosDictionary1 == null)
        return;
      foreach (string key in pdfCosDictionary1.Keys)
      {
        if (key != "/Off")
        {
          // The leading slash is stripped before unescaping, so exportValue holds the plain name.
          this.exportValue = StubType.UnescapeName(key.Substring(1));
          PdfCosDictionary pdfCosDictionary2 = this.ViewProcess[PdfNames.Parent] as PdfCosDictionary;
          // With no parent dictionary, the unescaped key stays the export value and optionIndex
          // stays -1.
          if (pdfCosDictionary2 == null)
            return;
          this.options = pdfCosDictionary2[PdfNames.Opt] as PdfCosArray;
          if (this.options == null)
            break;
          int result = -1;
          // Only a name that parses as an integer below the array's length is treated as an option
          // index; any other name keeps its text as the export value.
          if (!int.TryParse(this.exportValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) || result >= this.options.Length)
            break;
          this.exportValue = this.options.GetElementAsString(result);
          this.optionIndex = result;
          break;
        }
      }
    }

    /// <summary>
    /// Builds the name from the escaped export value, or from the index when options are in use.
    /// For example, "Yes" gives "/Yes" and optionIndex 2 gives "/2".
    /// </summary>
    internal string OnStateName
    {
      get
      {
        string str = "";
        if (this.optionIndex == -1)
          str = "/" + StubType.EscapeName(this.ExportValue);
        else
          str = "/" + this.optionIndex;
        return str;
      }
    }

    /// <summary>
    /// Reads /AS, with "/Off" when it is absent.
    /// </summary>
    internal string AppearanceState
    {
      get
      {
        return this.ViewProcess.GetKeyValueAsString("/AS", "/Off");
      }
      set
      {
        // An unchanged value writes nothing.
        if (!(value != this.AppearanceState))
          return;
        this.ViewProcess[PdfNames.AS] = (PdfCosObject) new PdfCosName(value);
        // The new state is mirrored into this widget's own /V only when that key already holds a
        // non-empty value.
        if (!(this.ViewProcess.GetKeyValueAsString("/V", "") != ""))
          return;
        this.ViewProcess[PdfNames.V] = (PdfCosObject) new PdfCosName(value);
      }
    }

    public PdfCheckStyle CheckStyle
    {
      get
      {
        PdfCheckStyle pdfCheckStyle = PdfCheckStyle.Unknown;
        // A missing /MK or an unlisted /CA character yields Unknown.
        PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.MK] as PdfCosDictionary;
        if (viewProcess != null)
        {
          string str = viewProcess.GetKeyValueAsString("/CA", "");
          if (str == "4")
            pdfCheckStyle = PdfCheckStyle.Check;
          else if (str == "l")
            pdfCheckStyle = PdfCheckStyle.Circle;
          else if (str == "8" || str == "6" || str == "7")
            pdfCheckStyle = PdfCheckStyle.Cross;
          else if (str == "u")
            pdfCheckStyle = PdfCheckStyle.Diamond;
          else if (str == "n")
            pdfCheckStyle = PdfCheckStyle.Square;
          else if (str == "H")
            pdfCheckStyle = PdfCheckStyle.Star;
        }
        return pdfCheckStyle;
      }
      set
      {
        if (value != PdfCheckStyle.Unknown)
        {
          PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.MK] as PdfCosDictionary;
          if (viewProcess == null)
          {
            viewProcess = new PdfCosDictionary();
            this.ViewProcess[PdfNames.MK] = (PdfCosObject) viewProcess;
          }
          // Any style not matched below keeps this default character.
          string @string = "4";
          if (value == PdfCheckStyle.Check)
            @string = "4";
          else if (value == PdfCheckStyle.Circle)
            @string = "l";
          else if (value == PdfCheckStyle.Cross)
            @string = "8";
          else if (value == PdfCheckStyle.Diamond)
            @string = "u";
          else if (value == PdfCheckStyle.Square)
            @string = "n";
          else if (value == PdfCheckStyle.Star)
            @string = "H";
          viewProcess[PdfNames.CA] = (PdfCosObject) new PdfCosString(@string);
        }
        else
        {
          PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.MK] as PdfCosDictionary;
          if (viewProcess != null)
          {
            viewProcess[PdfNames.CA] = (PdfCosObject) null;
            // An /MK left with no entries is dropped from the widget.
            if (viewProcess.Count == 0)
              this.ViewProcess[PdfNames.MK] = (PdfCosObject) null;
          }
        }
        // Both branches regenerate the normal appearances, so the stored mark matches the new
        // style.
        this.CreateNormalAppearance();
      }
    }

    public string ExportValue
    {
      get
      {
        return this.exportValue;
      }
      set
      {
        // An empty export value is rejected because the on-state name would be only "/".
        if (value == null || value.Length == 0)
          throw new ArgumentException("ExportValue cannot be null or an empty string for a check widget.");
        if (this.optionIndex == -1)
        {
          // The old key is built before exportValue is overwritten, since the stream stored under
          // it must be found afterwards.
          string key = "/" + StubType.EscapeName(this.exportValue);
          this.exportValue = value;
          PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.AP] as PdfCosDictionary;
          if (viewProcess == null)
            return;
          PdfCosDictionary pdfCosDictionary = viewProcess[PdfNames.N] as PdfCosDictionary;
          if (pdfCosDictionary == null)
            return;
          // Only the /N entry is moved to the new key; /R and /D entries keep the old name.
          PdfCosObject pdfCosObject = pdfCosDictionary[key];
          pdfCosDictionary.Remove(key);
          pdfCosDictionary["/" + StubType.EscapeName(this.exportValue)] = pdfCosObject;
        }
        else
        {
          // With options, the state name stays "/" plus the index, so only the parent's /Opt text
          // changes.
          this.exportValue = value;
          this.options[this.optionIndex] = (PdfCosObject) new PdfCosString(value);
        }
      }
    }

    public bool Checked
    {
      get
      {
        // The comparison uses the unescaped export value, while OnStateName escapes it.
        if (this.optionIndex == -1)
          return this.AppearanceState == "/" + this.ExportValue;
        return this.AppearanceState == "/" + this.optionIndex;
      }
      set
      {
        // A field dictionary without /T is treated as a kid, and its parent holds the value.
        PdfCosDictionary @field = this.Field.FieldDictionary;
        if (@field.GetKeyValueAsString("/T", "") == "")
          @field = @field[PdfNames.Parent] as PdfCosDictionary;
        if (value)
        {
          // /V starts at Off, so it stays Off if no sibling matches.
          @field[PdfNames.V] = (PdfCosObject) PdfNames.Off;
          // All siblings with the same export value are turned on and the rest go Off. For
          // example, with exports "A","B","A", checking the first sets widgets 1 and 3 to "/A",
          // widget 2 to "/Off", and /V to /A.
          for (int index = 0; index < this.Field.Widgets.Count; ++index)
          {
            // Every widget of the field must be a PdfCheckWidget, since the cast result is used
            // without a null check.
            PdfCheckWidget pdfCheckWidget = this.Field.Widgets[index] as PdfCheckWidget;
            if (pdfCheckWidget.ExportValue == this.ExportValue)
            {
              // The escaped on-state name is unescaped before it is stored in /AS.
              pdfCheckWidget.AppearanceState = StubType.UnescapeName(pdfCheckWidget.OnStateName);
              @field[PdfNames.V] = (PdfCosObject) new PdfCosName(pdfCheckWidget.AppearanceState);
            }
            else
              pdfCheckWidget.AppearanceState = "/Off";
          }
        }
        else
        {
          // Unchecking only turns matching siblings Off; other widgets keep their state.
          for (int index = 0; index < this.Field.Widgets.Count; ++index)
          {
            PdfCheckWidget pdfCheckWidget = this.Field.Widgets[index] as PdfCheckWidget;
            if (pdfCheckWidget.ExportValue == this.ExportValue)
            {
              // /V is reset only when it names this group's state, so a value held by another
              // group survives.
              if (@field.GetKeyValueAsString("/V", "") == pdfCheckWidget.AppearanceState)
                @field[PdfNames.V] = (PdfCosObject) PdfNames.Off;
              pdfCheckWidget.AppearanceState = "/Off";
            }
          }
        }
      }
    }

    /// <summary>
    /// Stored in /N under the current OnStateName. Assigning the same instance does nothing, and
    /// null removes the entry.
    /// </summary>
    public PdfAnnotationAppearance CheckedStateNormalAppearance
    {
      get
      {
        return this.appearance;
      }
      set
      {
        if (this.appearance == value)
          return;
        this.appearance = value;
        this.SetStateAppearance("/N", this.OnStateName, this.appearance);
      }
    }

    /// <summary>
    /// The unchecked variants are stored under "/Off"; rollover uses /R and down uses /D, in the
    /// same way as the /N pair.
    /// </summary>
    public PdfAnnotationAppearance UncheckedStateNormalAppearance
    {
      get
      {
        return this.uncheckedNormalAppearance;
      }
      set
      {
        if (this.uncheckedNormalAppearance == value)
          return;
        this.uncheckedNormalAppearance = value;
        this.SetStateAppearance("/N", "/Off", this.uncheckedNormalAppearance);
      }
    }

    public PdfAnnotationAppearance CheckedStateRolloverAppearance
    {
      get
      {
        return this.checkedRolloverAppearance;
      }
      set
      {
        if (this.checkedRolloverAppearance == value)
          return;
        this.checkedRolloverAppearance = value;
        // The key comes from OnStateName at the time of assignment, so changing ExportValue later
        // does not move this /R entry.
        this.SetStateAppearance("/R", this.OnStateName, this.checkedRolloverAppearance);
      }
    }

    public PdfAnnotationAppearance UncheckedStateRolloverAppearance
    {
      get
      {
        return this.uncheckedRolloverAppearance;
      }
      set
      {
        if (this.uncheckedRolloverAppearance == value)
          return;
        this.uncheckedRolloverAppearance = value;
        this.SetStateAppearance("/R", "/Off", this.uncheckedRolloverAppearance);
      }
    }

    public PdfAnnotationAppearance CheckedStateDownAppearance
    {
      get
      {
        return this.checkedDownAppearance;
      }
      set
      {
        if (this.checkedDownAppearance == value)
          return;
        this.checkedDownAppearance = value;
        this.SetStateAppearance("/D", this.OnStateName, this.checkedDownAppearance);
      }
    }

    public PdfAnnotationAppearance UncheckedStateDownAppearance
    {
      get
      {
        return this.uncheckedDownAppearance;
      }
      set
      {
        if (this.uncheckedDownAppearance == value)
          return;
        this.uncheckedDownAppearance = value;
        this.SetStateAppearance("/D", "/Off", this.uncheckedDownAppearance);
      }
    }

    /// <summary>
    /// Creates /AP and the sub-dictionary on demand when storing a stream. A null appearance
    /// removes the state entry and then drops the sub-dictionary once it is empty, while /AP itself
    /// is kept.
    /// </summary>
    private void SetStateAppearance(string appearanceKey, string stateName, PdfAnnotationAppearance stateAppearance)
    {
      // The name is unescaped state text with a leading slash; the slash is stripped, the rest is
      // escaped, and the slash is put back.
      stateName = stateName.Substring(1);
      stateName = StubType.EscapeName(stateName);
      stateName = "/" + stateName;
      if (stateAppearance != null)
      {
        PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.AP] as PdfCosDictionary;
        if (viewProcess == null)
        {
          viewProcess = new PdfCosDictionary();
          this.ViewProcess[PdfNames.AP] = (PdfCosObject) viewProcess;
        }
        PdfCosDictionary pdfCosDictionary = viewProcess[appearanceKey] as PdfCosDictionary;
        if (pdfCosDictionary == null)
        {
          pdfCosDictionary = new PdfCosDictionary();
          viewProcess[appearanceKey] = (PdfCosObject) pdfCosDictionary;
        }
        // The container stream itself is stored, so later drawing into this appearance changes
        // what the dictionary refers to.
        pdfCosDictionary[stateName] = (PdfCosObject) stateAppearance.ContentStreamContainer;
      }
      else
      {
        PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.AP] as PdfCosDictionary;
        if (viewProcess == null)
          return;
        PdfCosDictionary pdfCosDictionary = viewProcess[appearanceKey] as PdfCosDictionary;
        if (pdfCosDictionary == null)
          return;
        pdfCosDictionary.Remove(stateName);
        if (pdfCosDictionary.Count != 0)
          return;
        viewProcess.Remove(appearanceKey);
      }
    }

    /// <summary>
    /// Wraps each existing stream from /N, /R and /D. The /Off key fills the unchecked slot and any
    /// other key fills the checked slot, so with several on-keys the last one enumerated wins.
    /// Entries that are not streams are skipped.
    /// </summary>
    internal override void InitAppearance()
    {
      PdfCosDictionary viewProcess = this.ViewProcess[PdfNames.AP] as PdfCosDictionary;
      if (viewProcess == null)
        return;
      PdfCosDictionary pdfCosDictionary1 = viewProcess[PdfNames.N] as PdfCosDictionary;
      if (pdfCosDictionary1 != null)
      {
        foreach (string key in pdfCosDictionary1.Keys)
        {
          if (key == "/Off")
          {
            if (pdfCosDictionary1[key] is PdfCosStream pdfCosStream)
            {
              this.uncheckedNormalAppearance = new PdfAnnotationAppearance(pdfCosStream);
              // Clears the modified flag so merely loading a stream does not mark it as changed.
              this.uncheckedNormalAppearance.ContentStreamContainer.IsModified = false;
            }
          }
          else if (pdfCosDictionary1[key] is PdfCosStream pdfCosStream)
          {
            this.appearance = new PdfAnnotationAppearance(pdfCosStream);
            this.appearance.ContentStreamContainer.IsModified = false;
          }
        }
      }
      PdfCosDictionary pdfCosDictionary2 = viewProcess[PdfNames.R] as PdfCosDictionary;
      if (pdfCosDictionary2 != null)
      {
        foreach (string key in pdfCosDictionary2.Keys)
        {
          if (key == "/Off")
          {
            if (pdfCosDictionary2[key] is PdfCosStream pdfCosStream)
            {
              this.uncheckedRolloverAppearance = new PdfAnnotationAppearance(pdfCosStream);
              this.uncheckedRolloverAppearance.ContentStreamContainer.IsModified = false;
            }
          }
          else if (pdfCosDictionary2[key] is PdfCosStream pdfCosStream)
          {
            this.checkedRolloverAppearance = new PdfAnnotationAppearance(pdfCosStream);
            this.checkedRolloverAppearance.ContentStreamContainer.IsModified = false;
          }
        }
      }
      PdfCosDictionary pdfCosDictionary3 = viewProcess[PdfNames.D] as PdfCosDictionary;
      // A missing /D ends loading after /N and /R have been handled.
      if (pdfCosDictionary3 == null)
        return;
      foreach (string key in pdfCosDictionary3.Keys)
      {
        if (key == "/Off")
        {
          if (pdfCosDictionary3[key] is PdfCosStream pdfCosStream)
          {
            this.uncheckedDownAppearance = new PdfAnnotationAppearance(pdfCosStream);
            this.uncheckedDownAppearance.ContentStreamContainer.IsModified = false;
          }
        }
        else if (pdfCosDictionary3[key] is PdfCosStream pdfCosStream)
        {
          this.checkedDownAppearance = new PdfAnnotationAppearance(pdfCosStream);
          this.checkedDownAppearance.ContentStreamContainer.IsModified = false;
        }
      }
    }

    internal override void CreateNormalAppearance()
    {
      // An empty rectangle leaves the existing appearances untouched.
      if (this.Rectangle.IsEmpty)
        return;
      PdfStandardRectangle rectangle = this.Rectangle;
      int rotation = this.Rotation;
      double width = rectangle.Width;
      double height = rectangle.Height;
      // Quarter-turn rotations swap the box. For example, a 20 by 10 rectangle at rotation 90 is
      // drawn in a 10 by 20 appearance.
      if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
      {
        double swap = width;
        width = height;
        height = swap;
      }
      // Assigning through the property registers the new stream in /AP /N under OnStateName before
      // anything is drawn.
      this.CheckedStateNormalAppearance = new PdfAnnotationAppearance(width, height);
      this.CheckedStateNormalAppearance.Graphics.Reset();
      // Both states share this same matrix array.
      PdfCosArray pdfCosArray = this.UncheckActivator();
      this.appearance.ContentStreamContainer[PdfNames.Matrix] = (PdfCosObject) pdfCosArray;
      // The checked state gets the mark; the unchecked state gets only background and border.
      this.BuildStream(this.appearance, "/N", true);
      this.UncheckedStateNormalAppearance = new PdfAnnotationAppearance(width, height);
      this.UncheckedStateNormalAppearance.Graphics.Reset();
      this.uncheckedNormalAppearance.ContentStreamContainer[PdfNames.Matrix] = (PdfCosObject) pdfCosArray;
      this.BuildStream(this.uncheckedNormalAppearance, "/N", false);
    }

    private void BuildStream(PdfAnnotationAppearance stateAppearance, string appearanceKey, bool drawMark)
    {
      this.DrawBackground(stateAppearance);
      // The border is drawn in its pressed form only for the "/D" key, and the margins it returns
      // place the mark.
      double[] numArray = this.DrawBorder(stateAppearance, appearanceKey == "/D");
      if (drawMark)
        this.DrawCheckMark(stateAppearance, numArray);
      // Compresses and closes the graphics, so nothing can be drawn into this appearance
      // afterwards.
      stateAppearance.Graphics.CompressAndClose();
    }

    private void DrawCheckMark(PdfAnnotationAppearance stateAppearance, double[] margins)
    {
      // Insets the mark 2 units inside the border margins. For example, a 20 by 20 box with
      // margins of 1 gives corners 3,3 and 17,17.
      PdfStandardRectangle markRect = new PdfStandardRectangle(margins[0] + 2.0, margins[1] + 2.0, stateAppearance.Width - margins[2] - 2.0, stateAppearance.Height - margins[3] - 2.0);
      PdfColor textColor = this.TextColor;
      // Without a text color, no mark is drawn and only background and border remain.
      if (textColor == null)
        return;
      // Components go into the shared doubleBuffer, and the returned count tells the color
      // operators how many to emit.
      int colorCount = textColor.CopyComponents(this.doubleBuffer, 0);
      ActionSet.SetFillColorSpace(stateAppearance.Graphics.ContentStream.InternalStream, textColor.ColorSpace.Name);
      ActionSet.SetFillColor(stateAppearance.Graphics.ContentStream.InternalStream, textColor.ColorSpace, this.doubleBuffer, 0, colorCount);
      // Stroke color is set as well because the cross is stroked while the other marks are filled.
      ActionSet.SetStrokeColorSpace(stateAppearance.Graphics.ContentStream.InternalStream, textColor.ColorSpace.Name);
      ActionSet.SetStrokeColor(stateAppearance.Graphics.ContentStream.InternalStream, textColor.ColorSpace, this.doubleBuffer, 0, colorCount);
      switch (this.CheckStyle)
      {
        case PdfCheckStyle.Check:
          // The four matrices are concatenated in order: a move to the mark rectangle's upper-left
          // corner, a scale of its size over fixed divisors, a fixed shift, then a flip of the y
          // axis, so the path below is given with y growing downward.
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, 1.0, 0.0, 0.0, 1.0, markRect.LLX, markRect.URY);
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, markRect.Width / 11.83, 0.0, 0.0, markRect.Height / 11.426, 0.0, 0.0);
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, 1.0, 0.0, 0.0, 1.0, -1.3007813, 1.4000387);
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, 1.0, 0.0, 0.0, -1.0, 0.0, 0.0);
          string s1 = "12.867188 1.4000387 m 13.130859 1.85707 l 11.414063 3.0699606 9.8232422 4.6051168 8.3583984 6.4625387 c 6.8935547 8.3199606 5.8359375 10.139297 5.1855469 11.920547 c 4.7988281 12.175429 l 4.4648438 12.392226 4.1777344 12.609023 3.9375 12.82582 c 3.8964844 12.614882 3.7822266 12.275039 3.5947266 11.806289 c 3.3925781 11.305312 l 2.953125 10.221328 2.5825195 9.4640036 2.2807617 9.0333395 c 1.9790039 8.6026754 1.6523438 8.3697653 1.3007813 8.334609 c 1.7753906 7.9010153 2.1884766 7.6842184 2.5400391 7.6842184 c 3.0263672 7.6842184 3.5595703 8.3375387 4.1396484 9.6441793 c 4.4560547 10.347304 l 5.4931641 8.4898825 6.7456055 6.778945 8.2133789 5.2144918 c 9.6811523 3.6500387 11.232422 2.3785543 12.867188 1.4000387 c f ";
          // The path text is written verbatim into the content stream rather than through
          // ActionSet calls.
          PluginSite.WriteString(stateAppearance.Graphics.ContentStream.InternalStream, s1);
          break;
        case PdfCheckStyle.Circle:
          // The ellipse fills the whole mark rectangle.
          ActionSet.AddEllipse(stateAppearance.Graphics.ContentStream.InternalStream, markRect.LLX, markRect.LLY, markRect.Width, markRect.Height, 0.0);
          ActionSet.FillNonZero(stateAppearance.Graphics.ContentStream.InternalStream);
          break;
        case PdfCheckStyle.Cross:
          // The two diagonals of the mark rectangle are stroked at a line width of 1.
          ActionSet.SetLineWidth(stateAppearance.Graphics.ContentStream.InternalStream, 1.0);
          ActionSet.AddLine(stateAppearance.Graphics.ContentStream.InternalStream, markRect.LLX, markRect.LLY, markRect.URX, markRect.URY);
          ActionSet.AddLine(stateAppearance.Graphics.ContentStream.InternalStream, markRect.LLX, markRect.URY, markRect.URX, markRect.LLY);
          ActionSet.Stroke(stateAppearance.Graphics.ContentStream.InternalStream);
          break;
        case PdfCheckStyle.Diamond:
          // The vertices are the midpoints of the rectangle's four edges.
          ActionSet.MoveTo(stateAppearance.Graphics.ContentStream.InternalStream, markRect.LLX, markRect.LLY + markRect.Height / 2.0);
          ActionSet.LineTo(stateAppearance.Graphics.ContentStream.InternalStream, markRect.LLX + markRect.Width / 2.0, markRect.URY);
          ActionSet.LineTo(stateAppearance.Graphics.ContentStream.InternalStream, markRect.URX, markRect.LLY + markRect.Height / 2.0);
          ActionSet.LineTo(stateAppearance.Graphics.ContentStream.InternalStream, markRect.LLX + markRect.Width / 2.0, markRect.LLY);
          ActionSet.FillNonZero(stateAppearance.Graphics.ContentStream.InternalStream);
          break;
        case PdfCheckStyle.Square:
          ActionSet.AddRectangle(stateAppearance.Graphics.ContentStream.InternalStream, markRect.LLX, markRect.LLY, markRect.Width, markRect.Height, 0.0);
          ActionSet.FillNonZero(stateAppearance.Graphics.ContentStream.InternalStream);
          break;
        case PdfCheckStyle.Star:
          // Uses the same four-step transform as the check, with its own divisors and shift.
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, 1.0, 0.0, 0.0, 1.0, markRect.LLX, markRect.URY);
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, markRect.Width / 11.9, 0.0, 0.0, markRect.Height / 11.324, 0.0, 0.0);
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, 1.0, 0.0, 0.0, 1.0, -1.7688802, 3.052578);
          ActionSet.ConcatenateMatrix(stateAppearance.Graphics.ContentStream.InternalStream, 1.0, 0.0, 0.0, -1.0, 0.0, 0.0);
          string s2 = "7.71875 3.052578 m 9.1236982 7.3774481 l 13.66862 7.3774481 l 9.9954424 10.051928 l 11.400391 14.376797 l 7.71875 11.702318 l 4.0371094 14.376797 l 5.4420571 10.051928 l 1.7688802 7.3774481 l 6.3138022 7.3774481 l f";
          PluginSite.WriteString(stateAppearance.Graphics.ContentStream.InternalStream, s2);
          break;
        // Unknown draws no mark, though the colors have already been written.
        default:
          break;
      }
    }

    internal override string BuildDefaultAppearance(PdfFont font, PdfColor color)
    {
      string str = base.BuildDefaultAppearance(font, color);
      // With no font supplied, a ZapfDingbats selection at size 0 is prefixed; size 0 asks viewers
      // to auto-size the text.
      if (font == null)
        str = "/ZapfDingbats 0 Tf " + str;
      return str;
    }
  }
}
