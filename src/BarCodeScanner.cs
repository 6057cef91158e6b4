/*
 * Wraps a ZXing MobileBarcodeScanner with options that accept only QR Code, Code 39 and Code 128,
 * with auto-rotation off. Scanner reads both properties: it passes Options to ScanContinuously and
 * uses the scanner for the overlay and for cancelling. Scan does a single awaited read with the
 * same options.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZXing;
using ZXing.Mobile;

using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.Graphics;

namespace PlataformaMobile.Droid
{
    public class BarCodeScanner
    {
        #region atributos
        List<BarcodeFormat> formats;

        public MobileBarcodeScanner Scanner { get; set; }
        public MobileBarcodeScanningOptions Options { get; set; }
        #endregion

        public BarCodeScanner()
        {
            formats = new List<BarcodeFormat>();
            Options = new MobileBarcodeScanningOptions();

            formats.Add(BarcodeFormat.QR_CODE);
            formats.Add(BarcodeFormat.CODE_39);
            formats.Add(BarcodeFormat.CODE_128);

            Options.PossibleFormats = formats;
            Options.AutoRotate = false;

            this.Scanner = new MobileBarcodeScanner();
            this.Scanner.AutoFocus();
        }

        public Task<Result> Scan()
        {
            return this.Scanner.Scan(Options);
        }
    }
}
