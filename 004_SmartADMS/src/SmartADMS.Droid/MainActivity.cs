using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace com.alvitra.SmartADMS.Droid
{
    [Activity(Label = "SmartADMS", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            CustomMapRenderer.Init();
            SegmentControlRenderer.Init();

            LoadApplication(new App());
        }
    }
}
