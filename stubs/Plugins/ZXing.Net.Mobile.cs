// Stand-in for ZXing.Net.Mobile and ZXing.Net.Mobile.Forms: ZXingScannerPage is a page whose OnScanResult fires with
// the text of the console's `scan <text>` while it scans; ZXingBarcodeImageView encodes its value with ZXing.Net and
// shows the value (format and size) on the console.
using System;
using ZXing;
using ZXing.Common;
using Xamarin.Forms;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool? UseFrontCameraIfAvailable { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage, IConsoleScanner
    {
        public delegate void ScanResultDelegate(Result result);

        public ZXingScannerPage(ZXing.Mobile.MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            if (customOverlay != null)
                Content = customOverlay;
        }

        public event ScanResultDelegate OnScanResult;

        /// <summary>True while the camera looks for barcodes: from appearing until set false or the page goes.</summary>
        public bool IsScanning { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            IsScanning = false;
            base.OnDisappearing();
        }

        void IConsoleScanner.ConsoleScan(string text)
        {
            if (!IsScanning)
            {
                ConsoleScreen.Notify("the scanner is not scanning");
                return;
            }
            OnScanResult?.Invoke(new Result(text ?? "", null, null, BarcodeFormat.QR_CODE));
        }
    }

    public class ZXingBarcodeImageView : Image, IConsoleElement
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE,
            propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null,
            propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());
        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null,
            propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Encode());

        private BitMatrix matrix;
        private string error;

        public ZXingBarcodeImageView()
        {
            BarcodeOptions = new EncodingOptions();
        }

        public BarcodeFormat BarcodeFormat { get => (BarcodeFormat)GetValue(BarcodeFormatProperty); set => SetValue(BarcodeFormatProperty, value); }
        public string BarcodeValue { get => (string)GetValue(BarcodeValueProperty); set => SetValue(BarcodeValueProperty, value); }
        public EncodingOptions BarcodeOptions { get => (EncodingOptions)GetValue(BarcodeOptionsProperty); set => SetValue(BarcodeOptionsProperty, value); }

        string IConsoleElement.ConsoleKind => "Barcode";

        string IConsoleElement.ConsoleText
        {
            get
            {
                if (error != null)
                    return "(cannot encode: " + error + ")";
                if (matrix == null)
                    return "(none)";
                return BarcodeFormat + " " + matrix.Width + "x" + matrix.Height + ": " + BarcodeValue;
            }
        }

        /// <summary>Draws the barcode as the platform renderer does when the value, format or options change.</summary>
        private void Encode()
        {
            matrix = null;
            error = null;
            if (string.IsNullOrEmpty(BarcodeValue))
                return;
            try
            {
                var writer = new BarcodeWriterGeneric { Format = BarcodeFormat, Options = BarcodeOptions ?? new EncodingOptions() };
                matrix = writer.Encode(BarcodeValue);
            }
            catch (Exception ex) when (ex is WriterException || ex is ArgumentException)
            {
                error = ex.Message;
            }
        }
    }
}
