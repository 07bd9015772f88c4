/*
 * Runs six scenes one after another, each building its objects the way the editor would, stepping
 * frames through Host.Frame and printing what the scripts produced. The scenes share static state.
 * The Application fields set in StoreLinks, including isEditor false, stay set for the ad scenes
 * that follow, and each ad scene sets the platform to Android again before it creates a backend.
 * The fish and seabed scenes only drive and read components. The ad scenes go through
 * NativeSettings and a backend's singleton; the last one starts a local AdService and steps frames
 * until a banner ad is ready.
 */
using System;
using System.Collections.Generic;
using AdServiceStandIn;
using AquariumEngine;
using CalbeVio.Ads.Native;
using CalbeVio.Ads.Native.InHouseAds;
using CalbeVio.Ads.Native.PubNative;
using CalbeVio.ForeignApp;
using CalbeVio.Infrastructure;
using UnityEngine;
using Terrain = AquariumEngine.Terrain;

namespace Example
{
    /// <summary>
    /// Does the host's part: builds each scene as the editor would, runs frames and prints what
    /// the scripts produced.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Fish();
            Seabed();
            ShadowMap();
            StoreLinks();
            HouseAds();
            NetworkAds();
        }

        /// <summary>
        /// Creates a named object under parent with worldPositionStays false, so its local
        /// position, rotation and scale start as identity relative to the parent, then adds T and
        /// returns that component; a null parent leaves the object at the top of the hierarchy.
        /// </summary>
        static T Bone<T>(string name, Transform parent) where T : Component
        {
            GameObject bone = new GameObject(name);
            bone.transform.SetParent(parent, false);
            return bone.AddComponent<T>();
        }

        static void Fish()
        {
            Console.WriteLine("== Fish skeleton");
            // The spine, fins, belly and pelvic fin form one chain under root; eye, gill and lower
            // jaw hang directly from root.
            FEBone root = Bone<FEBone>("root", null);
            FEBoneSpine spine = Bone<FEBoneSpine>("spine", root.transform);
            spine.finAngle = 10;
            FEBoneAnalFin anal = Bone<FEBoneAnalFin>("anal fin", spine.transform);
            anal.maxInnerAngle = 20;
            FEBoneBackFin back = Bone<FEBoneBackFin>("back fin", spine.transform);
            back.maxInnerAngle = 20;
            FEBonePectoralFin pectoral = Bone<FEBonePectoralFin>("pectoral fin", spine.transform);
            pectoral.rangeAngle = 60;
            FEBoneBelly belly = Bone<FEBoneBelly>("belly", spine.transform);
            // Offsets add along the chain: the belly sits 1 below the spine, and the pelvic fin a
            // further 0.5 below the belly.
            belly.transform.localPosition = new Vector3(0, -1, 0);
            FEBonePelvicFin pelvic = Bone<FEBonePelvicFin>("pelvic fin", belly.transform);
            pelvic.transform.localPosition = new Vector3(0, -0.5f, 0);
            pelvic.bellyBone = belly;
            FEBoneEye eye = Bone<FEBoneEye>("eye", root.transform);
            eye.maxEyeAngle = new Vector2(30, 20);
            eye.minEyeAngle = new Vector2(25, 15);
            FEBoneGill gill = Bone<FEBoneGill>("gill", root.transform);
            FEBoneLowerJar jaw = Bone<FEBoneLowerJar>("lower jaw", root.transform);
            jaw.openAngle = 25;

            // Three frames of 0.25 s each; every pass steps a frame first, so the bones are driven
            // and printed with that frame's Time.time.
            for (int frame = 0; frame < 3; frame++)
            {
                Host.Frame(0.25f);
                // Time.time taken as turns and turned into radians, 2π·t: at t = 0.25 phase is
                // π/2, so the eye's Mathf.Sin(phase) is 1; at t = 0.5 it is π and the sine is
                // about 0.
                float phase = Time.time * Mathf.Deg2Rad * 360;
                anal.ApplyAngles(0.5f, phase);
                back.ApplyAngles(0.5f, phase);
                pectoral.ApplyAngles(phase);
                belly.SetPhase(Time.time);
                pelvic.ApplyAngles(0.5f);
                eye.SetEyePosition(Mathf.Sin(phase), -0.5f);
                gill.SetOpen(Time.time);
                jaw.SetOpen(Time.time);
                Console.WriteLine("t={0:F2} anal {1} back {2} pectoral {3} belly {4} scale {5} pelvic {6} {7} eye {8} gill {9} jaw {10}",
                    Time.time, anal.transform.localEulerAngles, back.transform.localEulerAngles, pectoral.transform.localEulerAngles,
                    belly.transform.localPosition, belly.transform.localScale, pelvic.transform.localEulerAngles, pelvic.transform.localPosition,
                    eye.transform.localEulerAngles, gill.transform.localEulerAngles, jaw.transform.localEulerAngles);
            }
            Console.WriteLine("pelvic fin's parent bone: {0}, spine: {1}", pelvic.parent.name, pelvic.spineParent.name);
        }

        static void Seabed()
        {
            Console.WriteLine("== Seabed");
            // A ridge along x = 20 rises to height 5; elsewhere the ground is flat at 1.
            Func<int, int, float> height = (x, z) => x == 20 ? 5 : 1;
            Vector3 up = new Vector3(0, 1, 0);
            // A grid of 55 by 25 cells, indexed [x, z].
            Terrain terrain = new Terrain { modules = new TModule[55, 25] };
            for (int x = 0; x < 55; x++)
            {
                for (int z = 0; z < 25; z++)
                {
                    // Each cell takes the heights at its four corners in the order (x,z), (x,z+1),
                    // (x+1,z), (x+1,z+1), so cell 19 rises from 1 to 5 across x and cell 20 falls
                    // from 5 back to 1. For x = 54 or z = 24 the corner calls read one past the
                    // grid, and the function answers them with 1 like any other column. The four
                    // values after the normals are x/55 at the near corners and (x+1)/55 at the
                    // far ones, running from 0 at the first cell to 1 at the last.
                    terrain.modules[x, z] = TModule.getTModule(height(x, z), height(x, z + 1), height(x + 1, z), height(x + 1, z + 1),
                        up, up, up, up, x / 55f, x / 55f, (x + 1) / 55f, (x + 1) / 55f, 0);
                }
            }
            // x 19.5 lies on the slope up to the ridge at x = 20, x 20.25 lies on the slope down
            // from it, and (60.3, -2) lies past the last column and before z 0.
            foreach (Vector3 position in new[] { new Vector3(19.5f, 0, 3), new Vector3(20.25f, 0, 3), new Vector3(60.3f, 0, -2) })
            {
                Console.WriteLine("at {0}: height {1:F2} normal {2} colour {3:F3} max height {4:F2} inside {5}", position,
                    terrain.GetHeightAtPosition(position), terrain.GetNormalAtPosition(position), terrain.GetColorAtPosition(position),
                    terrain.GetMaxHeightAtPosition(position), terrain.isInsideArea(position, 1));
            }
            // Both sight lines cross x = 20, where the ground reaches 5. At height 2 the ridge
            // stands in the way; at height 6 it stays below the line.
            Console.WriteLine("sight (10,2,5) to (30,2,8) over the ridge: {0}", terrain.IsVisible(new Vector3(10, 2, 5), new Vector3(30, 2, 8)));
            Console.WriteLine("sight (10,6,5) to (30,6,8) above it: {0}", terrain.IsVisible(new Vector3(10, 6, 5), new Vector3(30, 6, 8)));
        }

        static void ShadowMap()
        {
            Console.WriteLine("== Shadow map");
            GameObject cameraPrefab = new GameObject("Shadow Camera");
            cameraPrefab.AddComponent<Camera>();
            // AddComponent runs Awake on these active objects, which makes them
            // GameManager.Instance and Aquarium.currentAquarium before the shadow map is asked
            // for.
            new GameObject("Game Manager").AddComponent<GameManager>().ShadowCameraPrefab = cameraPrefab;
            Aquarium aquarium = new GameObject("Aquarium").AddComponent<Aquarium>();
            new GameObject("Rock").transform.SetParent(aquarium.transform, false);
            new GameObject("Plant").transform.SetParent(aquarium.transform, false);

            // The handler lists the cameras that ShadowMapGenerator put under ParentGO and reads
            // the aquarium's layer inside the callback; the next print reads the layer again after
            // the call returns.
            ShadowMapGenerator.StartComputeShadowMapTex(64, new Vector3(40, 10, 20), tex =>
            {
                foreach (Transform child in ShadowMapGenerator.ParentGO.transform)
                {
                    Camera camera = child.GetComponent<Camera>();
                    Console.WriteLine("shadow camera at {0}, orthographic size {1}, aspect {2}", child.localPosition, camera.orthographicSize, camera.aspect);
                }
                Console.WriteLine("handler got a {0}x{1} texture, pixel (0,0) {2}, aquarium layer during render {3}",
                    tex.width, tex.height, tex.GetPixel(0, 0), aquarium.gameObject.layer);
            });
            Console.WriteLine("aquarium layer after: {0}", aquarium.gameObject.layer);
        }

        static void StoreLinks()
        {
            Console.WriteLine("== Store links");
            // With isEditor false, BuildTarget's checks answer from the platform alone.
            // "com.android.vending" is not the Amazon installer, so IsAndroidGooglePlay is true
            // and IsAndroidAmazon is false.
            Application.isEditor = false;
            Application.platform = RuntimePlatform.Android;
            Application.installerName = "com.android.vending";
            ForeignAppHelper.ShowRatingDialogForApp("com.studio.example.aquarium");
            ForeignAppHelper.ShowAppInstallDialogForApp("com.studio.example.reef");
            // From here on the platform is iPhone, so IsIOS and IsAnyIOS are true and IsAnyAndroid
            // is false.
            Application.platform = RuntimePlatform.IPhonePlayer;
            ForeignAppHelper.ShowAppInstallDialogForApp("123456789");
            Console.WriteLine("reef installed: {0}", ForeignAppHelper.IsAppInstalled("com.studio.example.reef"));
        }

        /// <summary>
        /// The sprite covers the whole texture with a centre pivot; NativeAdBase reads sizes from
        /// sprite.rect, so an ad built with Image(80, 80) reports an 80 by 80 icon.
        /// </summary>
        static Sprite Image(int width, int height)
        {
            return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// For each type, takes the first ready ad that has that image. KeepCached leaves the ad in
        /// the backend's list, so the same ad can come back for several types; a PubNative ad, for
        /// example, serves banner and interstitial with one sprite.
        /// </summary>
        static void TakeAds(INativeSingleton native, string backend)
        {
            foreach (NativeAdType adType in new[] { NativeAdType.Icon, NativeAdType.Banner, NativeAdType.Interstitial })
            {
                NativeAdBase ad = native.UseNativeAd(NativeAdUseMode.KeepCached, adType);
                if (ad == null)
                {
                    Console.WriteLine("{0} {1}: none", backend, adType);
                    continue;
                }
                Rect size = adType.GetSize(ad);
                Console.WriteLine("{0} {1}: \"{2}\" ({3}) {4}x{5}, button \"{6}\"", backend, adType, ad.Title, ad.Description, size.width, size.height, ad.CallToActionText);
                // Impression comes before click for each ad; for a PubNative ad only the first
                // call sends its beacon.
                ad.InvokeOnImpression();
                ad.InvokeOnClick();
            }
        }

        static void HouseAds()
        {
            Console.WriteLine("== House ads");
            Application.platform = RuntimePlatform.Android;
            // Marks the first spec's package as installed, the case that
            // InHouseAds.RegisterSettings drops under RemoveInstalledIfAnyRemaining while other
            // ads remain.
            NativeCodeHelper.InstalledApps.Add("com.studio.example.tidepool");
            var ads = new List<InHouseAdsAdSpecification>
            {
                new InHouseAdsAdSpecification("Tide Pool Match", "Already on this device", "Open", Image(80, 80), null, Image(1200, 627), "com.studio.example.tidepool", "com.studio.example.tidepool", false, null),
                new InHouseAdsAdSpecification("Reef Builder", "Grow a coral reef", "Install", Image(80, 80), null, Image(1200, 627), "com.studio.example.reef", "com.studio.example.reef", false, null),
                new InHouseAdsAdSpecification("Remove ads", "Play without ads", "Buy", Image(128, 128), Image(1080, 1920), null, null, null, true, () => Console.WriteLine("purchase started: remove ads")),
            };
            NativeSettings settings = new NativeSettings(new PubNativeSettings("", "", 1, 5, 3, 300, 3600, 30, 5, 3), new InHouseAdsSettings(ads, true));
            INativeSingleton native = NativeAdSource.InHouse.GetNative(settings, NativeAdType.Icon);
            Host.Frame(0.1f);
            TakeAds(native, "house");
        }

        static void NetworkAds()
        {
            Console.WriteLine("== Network ads");
            using (AdService service = new AdService())
            {
                service.Start();
                // The service's address goes into WWW_BASE_URL before any backend is created.
                Environment.SetEnvironmentVariable("WWW_BASE_URL", service.BaseUrl);
                Console.WriteLine("ad service stand-in on {0}", service.BaseUrl);
                Application.platform = RuntimePlatform.Android;
                NativeCodeHelper.DeviceAdId = "38400000-8cf0-11bd-b23e-10b96e40000d";
                NativeSettings settings = new NativeSettings(new PubNativeSettings("example-android-token", "example-ios-token", 2, 5, 3, 300, 3600, 30, 5, 3), new InHouseAdsSettings(null, false));
                // NativeSettings.GetNative registers these settings only when it creates the
                // singleton, so a backend created earlier would keep its old settings.
                INativeSingleton native = settings.GetNative(NativeTypes.PubNative);
                // Waits at most 10 frames, 5 s in all. HasNative(Banner) turns true only once an
                // ad's icon and banner have both loaded and the ad was memorized; if that never
                // happens, TakeAds prints "none".
                for (int frame = 0; frame < 10 && !native.HasNative(NativeAdType.Banner); frame++)
                {
                    Host.Frame(0.5f);
                }
                Console.WriteLine("request: {0}", service.Requests[0]);
                TakeAds(native, "network");
                // One more frame gives the impression-beacon coroutines started in TakeAds a
                // chance to run before the count is read.
                Host.Frame(0.5f);
                Console.WriteLine("impression beacons counted by the ad service: {0}", service.BeaconHits);
            }
        }
    }
}
