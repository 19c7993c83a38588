/*
 * Shows a list of work orders as pins on one map, with three buttons that switch between street,
 * hybrid and satellite views. The caller sets workorderbases, and the map is built the first time
 * the page appears. MakeMap turns each order that has both coordinates into a pin whose popup text
 * is built from its fields and the label settings. It then centres the map on the average position
 * and zooms to half the span of the orders, measured with CalculateDistance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;

namespace com.alvitra.SmartADMS.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : ContentPage
    {
        /// <summary>
        /// Must be set before the page first appears. While it is null, MakeMap adds nothing, so
        /// the build is tried again on the next appearance.
        /// </summary>
        public List<WorkOrderBase> workorderbases { get; set; } = null;
        /// <summary>
        /// This one map instance is shared by the map-type buttons and MakeMap, and it is the
        /// control placed into sloMap.
        /// </summary>
        CustomMap MyMap = new CustomMap();

        public MapView()
        {
            InitializeComponent();
            Title = LocalizeResources.MAPLOCATION;

            try
            {
                // Each button handler marks its own button with App.tacorange, resets the other
                // two to App.tacwhite, and switches the type of the shared MyMap.
                butStreet.Clicked += (sender, args) =>
                {
                    butStreet.TextColor = App.tacorange;
                    butHybrid.TextColor = App.tacwhite;
                    butSatallite.TextColor = App.tacwhite;
                    MyMap.MapType = Xamarin.Forms.Maps.MapType.Street;
                };

                butHybrid.Clicked += (sender, args) =>
                {
                    butStreet.TextColor = App.tacwhite;
                    butHybrid.TextColor = App.tacorange;
                    butSatallite.TextColor = App.tacwhite;
                    MyMap.MapType = Xamarin.Forms.Maps.MapType.Hybrid;
                };

                butSatallite.Clicked += (sender, args) =>
                {
                    butStreet.TextColor = App.tacwhite;
                    butHybrid.TextColor = App.tacwhite;
                    butSatallite.TextColor = App.tacorange;
                    MyMap.MapType = Xamarin.Forms.Maps.MapType.Satellite;
                };

            }
            catch (Exception) { };

        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // An empty sloMap means the map has not been built yet, so MakeMap runs only once.
                // Later appearances do not rebuild it, even if workorderbases has changed.
                if (sloMap.Children.Count < 1) { MakeMap(); };
            }
            catch (Exception) { };
        }

        private void MakeMap()
        {
            if (workorderbases != null)
            {
                // Latitude and Longitude are nullable. Only orders with both values count towards
                // the centre and the zoom.
                List<WorkOrderBase> locatedworkorders = workorderbases.Where(x => x.Latitude != null && x.Longitude != null).ToList();

                // With no located orders, the map is centred on 0,0 with the default quarter-mile
                // radius.
                Position center = new Position(0, 0);
                double mileRadius = 0.25;
                if (locatedworkorders.Count > 0)
                {
                    // The centre is the plain mean of the coordinates. For example, latitudes 10
                    // and 20 give a centre latitude of 15.
                    center = new Position(locatedworkorders.Average(x => (double)x.Latitude), locatedworkorders.Average(x => (double)x.Longitude));
                    double minLongitude = locatedworkorders.Min(x => (double)x.Longitude);
                    double minLatitude = locatedworkorders.Min(x => (double)x.Latitude);
                    double maxLongitude = locatedworkorders.Max(x => (double)x.Longitude);
                    double maxLatitude = locatedworkorders.Max(x => (double)x.Latitude);

                    // Half the diagonal of the bounding box, from the min corner to the max
                    // corner, is used as the radius. The 'M' argument falls through to the
                    // unconverted mile result.
                    mileRadius = CalculateDistance(minLatitude, minLongitude, maxLatitude, maxLongitude, 'M') / 2;
                    // When every order sits at one point, the distance is 0. Rounding can also
                    // push the Acos argument just over 1, which gives NaN. Either case falls back
                    // to 0.25 miles.
                    if (double.IsNaN(mileRadius) || mileRadius == 0)
                    {
                        mileRadius = 0.25;
                    }
                }

                // This walks the full list again but skips the same unlocated orders that were
                // filtered out above.
                foreach (WorkOrderBase wo in workorderbases)
                {
                    if (wo.Latitude != null)
                    {
                        if (wo.Longitude != null)
                        {
                            Position mapPosition = new Position((double)wo.Latitude, (double)wo.Longitude);

                            string mapToolTip = "";
                            // A labelled line is added only when both the settings label and the
                            // order's value are non-blank.
                            if (!String.IsNullOrWhiteSpace(Helpers.Settings.ID1Label))
                            {
                                mapToolTip += (String.IsNullOrWhiteSpace(wo.ID1) ? "" : (Helpers.Settings.ID1Label) + LocalizeResources.SPACE + wo.ID1.Trim() + Environment.NewLine);
                            }

                            if (!String.IsNullOrWhiteSpace(Helpers.Settings.ID2Label))
                            {
                                mapToolTip += (String.IsNullOrWhiteSpace(wo.ID2) ? "" : (Helpers.Settings.ID2Label) + LocalizeResources.SPACE + wo.ID2.Trim() + Environment.NewLine);
                            }

                            if (!String.IsNullOrWhiteSpace(Helpers.Settings.BaseUDF1Label))
                            {
                                mapToolTip += (String.IsNullOrWhiteSpace(wo.UDF1) ? "" : (Helpers.Settings.BaseUDF1Label) + LocalizeResources.SPACE + wo.UDF1.Trim() + Environment.NewLine);
                            }

                            if (!String.IsNullOrWhiteSpace(Helpers.Settings.BaseUDF2Label))
                            {
                                mapToolTip += (String.IsNullOrWhiteSpace(wo.UDF2) ? "" : (Helpers.Settings.BaseUDF2Label) + LocalizeResources.SPACE + wo.UDF2.Trim() + Environment.NewLine);
                            }

                            if (!String.IsNullOrWhiteSpace(Helpers.Settings.BaseUDF3Label))
                            {
                                mapToolTip += (String.IsNullOrWhiteSpace(wo.UDF3) ? "" : (Helpers.Settings.BaseUDF3Label) + LocalizeResources.SPACE + wo.UDF3.Trim() + Environment.NewLine);
                            }

                            mapToolTip += (String.IsNullOrWhiteSpace(wo.ContractorName) ? "" : LocalizeResources.CONTRACTORCOLON + LocalizeResources.SPACE + wo.ContractorName.Trim() + Environment.NewLine);
                            // The location line is always added, even when every address part is
                            // blank and only the prefix remains.
                            mapToolTip += LocalizeResources.LOCATIONCOLON +
                                          (String.IsNullOrWhiteSpace(wo.Street) ? "" : wo.Street.Trim() + LocalizeResources.SPACE) +
                                          (String.IsNullOrWhiteSpace(wo.City) ? "" : wo.City.Trim() + LocalizeResources.SPACE) +
                                          (String.IsNullOrWhiteSpace(wo.State) ? "" : wo.State.Trim() + LocalizeResources.SPACE) +
                                          (String.IsNullOrWhiteSpace(wo.Zip) ? "" : wo.Zip.Trim() + LocalizeResources.SPACE) +
                                          (String.IsNullOrWhiteSpace(wo.County) ? "" : wo.County.Trim()) + Environment.NewLine;

                            mapToolTip += LocalizeResources.STATUSCOLON + wo.Status + Environment.NewLine;
                            mapToolTip += Environment.NewLine;

                            // The format pads to two integer digits and five decimals. For
                            // example, 7.123456 becomes 07.12346.
                            mapToolTip += LocalizeResources.LATITUDECOLON + string.Format("{0:00.00000}", wo.Latitude) + Environment.NewLine;
                            mapToolTip += LocalizeResources.LONGITUDECOLON + string.Format("{0:00.00000}", wo.Longitude) + Environment.NewLine;
                            mapToolTip += Environment.NewLine;

                            mapToolTip += (String.IsNullOrWhiteSpace(wo.Comment) ? "" : LocalizeResources.COMMENTCOLON + wo.Comment.Trim() + Environment.NewLine);

                            // The pin label is "NO ID" when ID1Label is blank, otherwise the
                            // trimmed ID1. When ID2Label and ID2 are both set, ID2 is added after
                            // SPACEDASHSPACE, so A1 and B2 give A1, then the separator, then B2.
                            CustomPin item = new CustomPin()
                            {
                                Pin = new Pin()
                                {
                                    Type = PinType.Place,
                                    Position = mapPosition,
                                    Label = (String.IsNullOrWhiteSpace(Helpers.Settings.ID1Label) ? "NO ID" : (String.IsNullOrWhiteSpace(wo.ID1) ? "" : wo.ID1.Trim())) +
                                    (String.IsNullOrWhiteSpace(Helpers.Settings.ID2Label) ? "" : (String.IsNullOrWhiteSpace(wo.ID2) ? "" : LocalizeResources.SPACEDASHSPACE + wo.ID2.Trim())),
                                    Address = mapToolTip
                                },
                                workorderbase = wo,
                                Id = "AlviTra",
                                Url = "http://alvitra.example/"
                            };

                            // Every located order goes into CustomPins. Only platforms other than
                            // UWP and Android also get the plain Pin in Pins.
                            MyMap.CustomPins.Add(item);
                            if (!(Device.RuntimePlatform.Equals("UWP") || Device.RuntimePlatform.Equals("Android")))
                            {
                                MyMap.Pins.Add(item.Pin);
                            }
                        }
                    }
                };

                // Street type here matches the default button state, but the button colours are
                // not reset.
                MyMap.IsShowingUser = true;
                MyMap.MapType = Xamarin.Forms.Maps.MapType.Street;
                // The radius turns the derived mile value into the visible region around the
                // centre.
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(center, Distance.FromMiles(mileRadius)));

                // Adding the map makes sloMap non-empty, which stops OnAppearing from calling
                // MakeMap again.
                sloMap.Children.Add(MyMap);
            };
        }

        /// <summary>
        /// Uses the spherical law of cosines. It converts the angle between the two points from
        /// radians to degrees, scales it to miles, then converts to 'K' or 'N' if asked; any other
        /// unit character returns miles. Identical points return 0 or NaN.
        /// </summary>
        public static double CalculateDistance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            // theta is the longitude difference. Its sign does not matter because only its cosine
            // is used.
            double theta = lon1 - lon2;

            double dist = Math.Sin(Deg2Rad(lat1)) * Math.Sin(Deg2Rad(lat2)) + Math.Cos(Deg2Rad(lat1)) * Math.Cos(Deg2Rad(lat2)) * Math.Cos(Deg2Rad(theta));
            // Acos returns NaN when rounding puts dist above 1, which can happen for nearly
            // identical points.
            dist = Math.Acos(dist);
            dist = Rad2Deg(dist);
            dist = dist * 60 * 1.1515;

            if (unit == 'K')
            {
                dist = dist * 1.609344;
            }
            else if (unit == 'N')
            {
                dist = dist * 0.8684;
            }

            return dist;
        }
        /// <summary>
        /// Converts degrees to radians for the Math trigonometric functions.
        /// </summary>
        private static double Deg2Rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }
        /// <summary>
        /// Converts the Acos result back to degrees before the distance scaling.
        /// </summary>
        private static double Rad2Deg(double rad)
        {
            return rad / Math.PI * 180.0;
        }

    }
}
