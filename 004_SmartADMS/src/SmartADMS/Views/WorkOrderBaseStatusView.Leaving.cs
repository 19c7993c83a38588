/*
 * Cleans up when the work order status page is left: on disappearing it detaches the position
 * handler and stops the geolocator, and on back press it deletes this field's photos still flagged
 * InLimbo.
 */
using System;
using System.Linq;
using com.alvitra.SmartADMS.Managers;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Views {
    public partial class WorkOrderBaseStatusView : ContentPage {

        protected override async void OnDisappearing() {
            try {
                base.OnDisappearing();
                // The handler is detached before listening stops, so no further position updates
                // reach this page; any exception here is discarded.
                if (locator != null) {
                    locator.PositionChanged -= this.OnPositionChanged;
                    if (locator.IsListening)
                        await locator.StopListeningAsync();
                }
            } catch (Exception) {

            }
        }

        protected override bool OnBackButtonPressed() {

            // Only photos for this work order's field that are still InLimbo are removed.
            var fieldEventPhotos = FieldEventPhotoManager.GetFieldEventPhotos().Where(x => x.FieldID.Equals(workorderbase.FieldID) && x.InLimbo);

            foreach (var item in fieldEventPhotos)
            {
                FieldEventPhotoManager.DeleteFieldEventPhoto(item.ID);
            }

            return false;     /// Back button press is handled default by Base class. So returning false.
        }
    }
}
