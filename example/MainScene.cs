/*
 * Builds the main scene in code through Host. Load creates the prefabs and registers the resources
 * first, then gives Build to Host twice: once as the registered "MainScene" and once as the scene
 * to load now. Build creates the light, the camera, and one Managers object that carries every
 * manager component with its settings. It then builds a canvas of screens that start inactive,
 * hands them to StateMachineManager as connectors, and creates GameStarter last. The car skeleton
 * made in Load goes into each PlayerCarInfo, and the level item goes into the level chooser. The
 * small helpers at the end create the GameObjects and UI pieces.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using Cars;
using Cars.Camera;
using Cars.PlayerInput;
using Cars.Skeletons;
using Cars.Upgrades;
using Common.Behaviours;
using Common.Managers;
using GameCore;
using GameUI;
using Gameplay;
using Gameplay.Audio;
using Maps;
using Maps.Elements;
using Maps.Schemes;
using States;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part: builds the main scene, its prefabs and assets as the Unity player would load
    /// them. Art is left blank: boxes stand for the meshes.
    /// </summary>
    public static class MainScene
    {
        public static void Load()
        {
            // Runs before anything is handed to Host, so the prefabs, resources and scenes
            // registered below are the first ones made in this load.
            Host.Reset();
            // The plain player skeleton has no visualisation prefab of its own. Each car gets its
            // look later through visualisationPrefabName in CarInfo.
            var skeleton = Host.Prefab(() => Skeleton(null));
            foreach (var name in new[] { "Sedan", "Hatchback", "Pickup" })
            {
                // The paths follow "Cars/Visualisations/MEDIUM/<name>", for example
                // "Cars/Visualisations/MEDIUM/Pickup". They match the MEDIUM size and the names
                // that CarInfo and the parked car in Level use.
                Host.RegisterResource("Cars/Visualisations/MEDIUM/" + name, Host.Prefab(() => Visualisation(name)));
            }
            // This factory loads the Sedan visualisation by the path registered in the loop above,
            // so that loop has to run before this prefab is made.
            var traffic = Host.Prefab(() => Skeleton(Resources.Load<GameObject>("Cars/Visualisations/MEDIUM/Sedan")));
            for (int i = 0; i < 3; i++)
            {
                // A C# for loop shares one variable i across all its iterations. Without this
                // copy, every lambda would see the final value 3 instead of 0, 1 or 2.
                int levelIndex = i;
                // Registers "Levels/Level0" to "Levels/Level2". Each one is built by Level from
                // its index, the player skeleton and the traffic skeleton.
                Host.RegisterResource("Levels/Level" + i, Host.Prefab(() => Level(levelIndex, skeleton, traffic)));
            }
            var levelItem = Host.Prefab(LevelItem);
            // The same Build closure is registered under "MainScene" and then loaded at once, so a
            // later load of that scene rebuilds the same objects.
            Host.RegisterScene("MainScene", () => Build(skeleton, levelItem));
            Host.Load(() => Build(skeleton, levelItem));
        }

        private static void Build(GameObject skeleton, GameObject levelItem)
        {
            // This light is kept so it can be passed to WeatherManager below as the global
            // directional light.
            var light = new GameObject("Light").AddComponent<Light>();
            new GameObject("Camera", typeof(Camera), typeof(CameraController));
            new GameObject("DeveloperMode", typeof(DeveloperModeBehaviour));

            // All the managers share this one GameObject, so they can reach one another with
            // GetComponent on it.
            var managers = new GameObject("Managers");
            managers.AddComponent<LevelsManager>();
            managers.AddComponent<StatsManager>();
            managers.AddComponent<SocialPlatformManager>();
            managers.AddComponent<AchievementsManager>();
            managers.AddComponent<TapjoyManager>();
            var model = managers.AddComponent<ModelManager>();
            // Level number 3 is the only entry in adLevelsNumbers.
            model.adLevelsNumbers = new List<int> { 3 };
            model.fakeRewardedAdCoinsValue = 50;
            model.rewardedAdCoinsValue = 100;
            var shop = managers.AddComponent<ShopManager>();
            // Car 1 costs 0, car 2 costs 500 and car 3 costs 1000. The ids come from
            // ShopItems.GetIdForCar.
            shop.prices = new List<ShopManager.ItemPrice>
            {
                Price(ShopItems.GetIdForCar(1), 0), Price(ShopItems.GetIdForCar(2), 500), Price(ShopItems.GetIdForCar(3), 1000)
            };
            var cars = managers.AddComponent<PlayerCarsManager>();
            // All three cars share the one skeleton and differ only in visualisation name and
            // upgrade level: Sedan 2, Hatchback 3, Pickup 4.
            cars.playerCarInfos = new[] { CarInfo(skeleton, "Sedan", 2), CarInfo(skeleton, "Hatchback", 3), CarInfo(skeleton, "Pickup", 4) };
            var weather = managers.AddComponent<WeatherManager>();
            weather.globalDirectionalLight = light;
            // DAY sets only its type and sky, so its other fields keep their defaults. NIGHT also
            // turns on halos and lights, dims the directional light to 0.2, and sets black ambient
            // and fog with an ambient intensity of 0.3.
            weather.weatherInfos = new List<WeatherManager.WeatherInfo>
            {
                new WeatherManager.WeatherInfo { type = WeatherManager.WeatherType.DAY, skyboxMaterial = new Material { name = "Day sky" } },
                new WeatherManager.WeatherInfo { type = WeatherManager.WeatherType.NIGHT, skyboxMaterial = new Material { name = "Night sky" },
                    hasHalosAndLights = true, directionalLightIntensity = 0.2f, ambientColor = Color.black, ambienIntensity = 0.3f, fogColor = Color.black }
            };
            var clips = managers.AddComponent<ClipsManager>();
            // The Engine clip has 44100 samples at 44100 Hz in one channel, so it lasts 1 second.
            // The City traffic clip has 441000 samples, so it lasts 10 seconds.
            clips.clips = new List<ClipsManager.GameSoundClip>
            {
                new ClipsManager.GameSoundClip { sound = GameSound.CAR_ENGINE, clip = AudioClip.Create("Engine", 44100, 1, 44100, false) },
                new ClipsManager.GameSoundClip { sound = GameSound.CITY_TRAFFIC, clip = AudioClip.Create("City traffic", 441000, 1, 44100, false) }
            };
            var mixers = managers.AddComponent<MixersManager>();
            mixers.carMixerGroup = new AudioMixerGroup { name = "Cars" };
            mixers.playerCarMixerGroup = new AudioMixerGroup { name = "Player car" };
            managers.AddComponent<SoundsManager>().masterMixerGroup = new AudioMixerGroup { name = "Master" };
            var music = managers.AddComponent<MusicManager>();
            // The music source sits on the Managers object itself. It loops a 10-second clip
            // (441000 samples at 44100 Hz).
            music.musicSource = managers.AddComponent<AudioSource>();
            music.musicSource.loop = true;
            music.musicSource.clip = AudioClip.Create("Music", 441000, 1, 44100, false);
            var stateMachine = managers.AddComponent<StateMachineManager>();

            // The canvas is the root of every screen below. Passing null as the parent leaves it
            // at the top of the hierarchy.
            var canvas = UI("Canvas", null).transform;
            var topBar = UI("TopBar", canvas).AddComponent<TopBarController>();
            topBar.backButton = Button("Back", topBar.transform);
            topBar.settingsButton = Button("Settings", topBar.transform);

            // Each Screen call creates an inactive child of the canvas that carries its connector.
            // The same connectors make up the StateMachineManager list at the end of Build.
            var title = Screen<TitleStateConnector>("Title", canvas);
            Label("Title", title.transform, "PARKING");
            title.playButton = Button("Play", title.transform);

            var chooser = Screen<ChooseLevelStateConnector>("ChooseLevel", canvas);
            chooser.scrollRect = chooser.gameObject.AddComponent<ScrollRect>();
            chooser.levelsGrid = UI("Grid", chooser.transform).AddComponent<GridLayoutGroup>();
            // The chooser gets the prefab made by LevelItem, which has the variant children "1",
            // "2" and "3" and the cup images.
            chooser.levelPrefab = levelItem;
            chooser.waitingOverlayGameObject = Overlay(chooser.transform);

            var settings = Screen<ControlSettingsStateConnector>("ControlSettings", canvas);
            // The toggle group has to exist before the Toggle calls below, because each Toggle
            // reads settings.toggleGroup to join it.
            settings.toggleGroup = settings.gameObject.AddComponent<ToggleGroup>();
            settings.scheme1Toggle = Toggle("Wheel", settings);
            settings.scheme2Toggle = Toggle("Buttons", settings);
            settings.scheme3Toggle = Toggle("Gyro", settings);
            settings.returnButton = Button("Return", settings.transform);
            // These four fields are private instance fields, so they are set by reflection. Each
            // name must match a field exactly, or GetField returns null and SetValue throws. Each
            // sprite is named after its field without "Background"; for example,
            // "toggleOnBackground1" gives "toggleOn1".
            foreach (var field in new[] { "toggleOnBackground1", "toggleOffBackground1", "toggleOnBackground2", "toggleOffBackground2" })
            {
                typeof(ControlSettingsStateConnector).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(settings, new Sprite { name = field.Replace("Background", "") });
            }

            var rules = Screen<DisplayRulesStateConnector>("DisplayRules", canvas);
            rules.levelText = Label("Level", rules.transform, "");
            rules.ruleOnEmptyRules = Label("JustPark", rules.transform, "Just park the car").gameObject;
            rules.ruleOnEmptyRules2 = Label("NoRules", rules.transform, "No special rules").gameObject;
            rules.ruleParkOnTime = Label("ParkOnTime", rules.transform, "Park on time").gameObject;
            rules.ruleDontScratch = Label("DontScratch", rules.transform, "Don't scratch the car").gameObject;
            rules.ruleParkInAreas = Label("ParkInAreas", rules.transform, "Park in every area").gameObject;
            rules.startButton = Button("Start", rules.transform);
            // The rankings button sits inside its own RankingsFrame child rather than directly on
            // the rules screen.
            rules.rankingsButton = Button("Rankings", UI("RankingsFrame", rules.transform).transform);

            var addCoins = Screen<AddCoinsStateConnector>("AddCoins", canvas);
            addCoins.titleText = Label("Title", addCoins.transform, "");
            addCoins.descriptionText1 = Label("Description1", addCoins.transform, "Watch a short video");
            addCoins.descriptionText2 = Label("Description2", addCoins.transform, "and get coins");
            addCoins.descriptionText3 = Label("Description3", addCoins.transform, "or install a game");
            addCoins.watchButton = Button("Watch", addCoins.transform);
            // The price labels are children of their buttons, so they move and show together with
            // them.
            addCoins.watchPriceText = Label("WatchPrice", addCoins.watchButton.transform, "");
            addCoins.installButton = Button("Install", addCoins.transform);
            addCoins.installPriceText = Label("InstallPrice", addCoins.installButton.transform, "");
            addCoins.waitingOverlayGameObject = Overlay(addCoins.transform);

            var didYouKnow = Screen<DidYouKnowPopupStateConnector>("DidYouKnow", canvas);
            Label("Tip", didYouKnow.transform, "Did you know? Ads give coins.");
            didYouKnow.getCoinsButton = Button("GetCoins", didYouKnow.transform);
            didYouKnow.waitingOverlayGameObject = Overlay(didYouKnow.transform);

            var driving = Screen<LoadGarageStateConnector>("Driving", canvas);
            // The Go button is at (900, 100) and Brake at (750, 100), in local canvas units.
            driving.goButton = UI("Go", driving.transform, 900, 100).AddComponent<SimpleRepeatButton>();
            driving.brakeButton = UI("Brake", driving.transform, 750, 100).AddComponent<SimpleRepeatButton>();
            driving.steeringWheelImage = UI("SteeringWheel", driving.transform, 200, 200).AddComponent<Image>();
            driving.steeringWheelArea = UI("SteeringWheelArea", driving.transform, 200, 200).AddComponent<SimpleRepeatButton>();
            driving.steeringButtonLeft = UI("SteerLeft", driving.transform, 100, 100).AddComponent<SimpleRepeatArea>();
            driving.steeringButtonRight = UI("SteerRight", driving.transform, 300, 100).AddComponent<SimpleRepeatArea>();
            // The steering wheel, its area and the left and right buttons all start hidden.
            foreach (var control in new Component[] { driving.steeringWheelImage, driving.steeringWheelArea, driving.steeringButtonLeft, driving.steeringButtonRight })
            {
                control.gameObject.SetActive(false);
            }

            // This list is every connector created in Build: seven screens in the order they were
            // made.
            stateMachine.connectors = new List<Common.Managers.States.UI.UIConnector> { title, chooser, settings, rules, addCoins, didYouKnow, driving };
            // GameStarter is created last, after every manager and screen above is in place.
            new GameObject("GameStarter", typeof(GameStarter));
        }

        private static ShopManager.ItemPrice Price(string id, int price)
        {
            // The id comes from ShopItems, and the price is in the same coins as the shop.
            return new ShopManager.ItemPrice { id = id, price = price };
        }

        private static PlayerCarsManager.PlayerCarInfo CarInfo(GameObject skeleton, string visualisation, int levels)
        {
            // One level number fills all four upgrade settings. Every car uses back-wheel drive
            // and a MEDIUM visualisation, which matches the size in the registered resource paths.
            return new PlayerCarsManager.PlayerCarInfo
            {
                skeleton = skeleton.GetComponent<Skeleton>(),
                visualisationPrefabName = visualisation,
                visualisationSize = VisualisationsLoader.Size.MEDIUM,
                upgradesConfig = new UpgradesConfig { brakes = levels, controlability = levels, durability = levels, speed = levels },
                accelerationType = CarWheels.AccelerationType.BACK_WHEELS
            };
        }

        /// <summary>
        /// The physics frame of a car: the parts that Car requires, both inputs, the camera, a box
        /// collider and a box mesh on the "Car" layer, and four wheel colliders.
        /// </summary>
        private static GameObject Skeleton(GameObject visualisation)
        {
            // NameToLayer looks the layer up by name, so a "Car" layer has to be defined in the
            // project.
            var root = new GameObject("Skeleton");
            root.layer = LayerMask.NameToLayer("Car");
            var skeleton = root.AddComponent<Skeleton>();
            // Every skeleton, traffic included, names the "Sedan" config object, whatever
            // visualisation it is given.
            skeleton.skeletonConfigObjectName = "Sedan";
            skeleton.visualisationPrefab = visualisation;
            root.AddComponent<Car>();
            root.AddComponent<Rigidbody>().mass = 500f;
            // CarGears is not added in this method. This line depends on CarGears already being on
            // root once Car is added, or GetComponent returns null. The five gears rise from 150
            // to 800.
            root.GetComponent<CarGears>().gearsMaxRPMs = new[] { 150f, 300f, 450f, 600f, 800f };
            var input = root.AddComponent<CarPlayerInput>();
            input.steeringWheel = new SteeringWheel180();
            input.steeringButtons = new SteeringButtons();
            input.steeringGyro = new SteeringGyro();
            root.AddComponent<CarSimpleAIInput>();
            root.AddComponent<CarCamera>();
            // The collider and the body mesh share the size 1.8 × 1.2 × 4.2, so the visible box
            // matches the physics box.
            root.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.2f, 4.2f);
            root.AddComponent<MeshFilter>().sharedMesh = Box(new Vector3(1.8f, 1.2f, 4.2f));
            root.AddComponent<MeshRenderer>();

            // Like CarGears, CarWheels has to be on root once Car is added. Front wheels sit at z
            // = +1.4 and back wheels at z = −1.4; left is x = −0.8 and right is +0.8.
            var wheels = root.GetComponent<CarWheels>();
            wheels.frontLeft = Wheel("FrontLeft", root, -0.8f, 1.4f);
            wheels.frontRight = Wheel("FrontRight", root, 0.8f, 1.4f);
            wheels.backLeft = Wheel("BackLeft", root, -0.8f, -1.4f);
            wheels.backRight = Wheel("BackRight", root, 0.8f, -1.4f);
            return root;
        }

        private static WheelCollider Wheel(string name, GameObject car, float x, float z)
        {
            var wheel = new GameObject(name);
            // The wheel takes the car's "Car" layer, so it is on the same layer as the body.
            wheel.layer = car.layer;
            // Passing false keeps local coordinates, so the position below is relative to the car.
            // For example, FrontLeft ends up at (−0.8, −0.1, 1.4) from the car's origin.
            wheel.transform.SetParent(car.transform, false);
            wheel.transform.localPosition = new Vector3(x, -0.1f, z);
            return wheel.AddComponent<WheelCollider>();
        }

        /// <summary>
        /// A blank car: a body, four named wheels and four named lights.
        /// </summary>
        private static GameObject Visualisation(string name)
        {
            var root = new GameObject(name);
            var body = new GameObject("Body");
            body.transform.SetParent(root.transform, false);
            // The body is a 1.6 × 1 × 3.6 box, smaller than the skeleton's 1.8 × 1.2 × 4.2
            // collider.
            body.AddComponent<SkinnedMeshRenderer>().sharedMesh = Box(new Vector3(1.6f, 1f, 3.6f));
            // The names follow the BL/BR (back) and RL/RR (front) scheme that CarWheels and
            // CarLights use.
            foreach (var part in new[] { "BLWheel", "BRWheel", "RLWheel", "RRWheel", "BLLight", "BRLight", "RLLight", "RRLight" })
            {
                var partGO = new GameObject(part);
                partGO.transform.SetParent(root.transform, false);
                // The first letter sets z: B is back at −1.5, and anything else is front at +1.5.
                // The second letter sets x: L is −0.7, otherwise +0.7. Wheels sit at y −0.3 and
                // lights at 0.1. For example, "RRWheel" goes to (0.7, −0.3, 1.5).
                partGO.transform.localPosition = new Vector3(part[1] == 'L' ? -0.7f : 0.7f, part.EndsWith("Wheel") ? -0.3f : 0.1f, part[0] == 'B' ? -1.5f : 1.5f);
                // Only the wheels get a 0.3 × 0.6 × 0.6 box mesh. The lights stay as empty
                // positioned transforms.
                if (part.EndsWith("Wheel"))
                {
                    partGO.AddComponent<MeshFilter>().sharedMesh = Box(new Vector3(0.3f, 0.6f, 0.6f));
                    partGO.AddComponent<MeshRenderer>();
                }
            }
            return root;
        }

        /// <summary>
        /// A level made of schemes: a ground tile with two static buildings and a halo, the player's
        /// place, parking places, and for the later levels a parked car or a traffic spawner.
        /// </summary>
        private static GameObject Level(int levelIndex, GameObject skeleton, GameObject traffic)
        {
            var root = new GameObject("Level " + levelIndex);
            // The tile sits at the level origin.
            Scheme<TileScheme>(root, Tile(), Vector3.zero).dontRaycastToGround = true;
            // The player place is at (0, 0.6, −10). Its empty prefab is a new GameObject, not a
            // car.
            var player = Scheme<PlayerCarScheme>(root, new GameObject("PlayerCarPlace"), new Vector3(0f, 0.6f, -10f));
            player.dontRaycastToGround = true;
            // Level 0 gets one target place. Levels 1 and 2 get two, because the bound stops at 1.
            for (int i = 0; i <= Math.Min(levelIndex, 1); i++)
            {
                var place = new GameObject("TargetPlace");
                place.AddComponent<TargetPlaceController>();
                // The places sit at x = 0 and x = 4 on the line z = 10.
                var target = Scheme<TargetPlaceScheme>(root, place, new Vector3(4f * i, 0f, 10f));
                target.targetPlaceOrder = i;
                // Each path runs on the ground plane from (0, −10), the player place's x and z, to
                // its own target. For i = 1 that is (4, 10).
                target.navPoints = new List<Vector2> { new Vector2(0f, -10f), new Vector2(4f * i, 10f) };
            }
            if (levelIndex == 1)
            {
                // Level 1 only: a parked car at (−6, 0, 0), built from the player skeleton and
                // shown as the MEDIUM Pickup.
                var parked = Scheme<NPCCarScheme>(root, skeleton, new Vector3(-6f, 0f, 0f));
                parked.carSize = VisualisationsLoader.Size.MEDIUM;
                parked.visualisationPrefabName = "Pickup";
            }
            if (levelIndex == 2)
            {
                // Level 2 only: a spawner at (8, 0.6, −15) that makes traffic-skeleton cars, at
                // most 2 of them, each after a delay between 1 and 2.
                var spawner = Scheme<SpawnerScheme>(root, new GameObject("Spawner", typeof(CarSpawner)), new Vector3(8f, 0.6f, -15f));
                spawner.dontRaycastToGround = true;
                spawner.skeletonToSpawn = traffic.GetComponent<Skeleton>();
                spawner.sizeToSpawn = VisualisationsLoader.Size.MEDIUM;
                spawner.maxSpawns = 2;
                spawner.delayMinMax = new MinMax { min = 1f, max = 2f };
            }
            return root;
        }

        private static T Scheme<T>(GameObject level, GameObject prefab, Vector3 position) where T : Scheme
        {
            // The scheme object is named after its type, for example "TargetPlaceScheme".
            var schemeGO = new GameObject(typeof(T).Name);
            // Passing false keeps local coordinates, so position is measured from the level root.
            // The prefab is only referenced, not made a child.
            schemeGO.transform.SetParent(level.transform, false);
            schemeGO.transform.localPosition = position;
            var scheme = schemeGO.AddComponent<T>();
            scheme.prefab = prefab;
            return scheme;
        }

        private static GameObject Tile()
        {
            var tile = new GameObject("Tile");
            var ground = new GameObject("Ground");
            ground.transform.SetParent(tile.transform, false);
            // The ground is a 60 × 1 × 60 box lowered by half its height, so its top face lies at
            // y = 0.
            ground.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 60f);
            ground.transform.localPosition = Vector3.down * 0.5f;
            var buildings = new GameObject("Buildings", typeof(OptimizeThis));
            buildings.transform.SetParent(tile.transform, false);
            var wall = new Material { name = "Wall" };
            for (int i = 0; i < 2; i++)
            {
                var building = new GameObject("Building");
                building.transform.SetParent(buildings.transform, false);
                // The two buildings go to x = −10 and x = 10, at z = 25. Their centre height of 5
                // puts the base of each 10-high box at y = 0.
                building.transform.localPosition = new Vector3(20f * i - 10f, 5f, 25f);
                building.isStatic = true;
                building.AddComponent<MeshFilter>().sharedMesh = Box(new Vector3(8f, 10f, 8f));
                // Both buildings share the one Wall material created above.
                building.AddComponent<MeshRenderer>().sharedMaterials = new[] { wall };
            }
            // The halo is an empty child of the tile.
            var halo = new GameObject("Halo");
            halo.transform.SetParent(tile.transform, false);
            return tile;
        }

        /// <summary>
        /// The chooser's level item: one variant per state ("1" finished, "2" available, "3"
        /// blocked) and the ranking cups.
        /// </summary>
        private static GameObject LevelItem()
        {
            var item = UI("Level", null);
            // Variants 1 and 2 get a "LevelButton" frame with a Button. Variant 3 gets a "Locked"
            // frame with no Button, so it cannot be clicked.
            for (int variant = 1; variant <= 3; variant++)
            {
                var variantGO = UI(variant.ToString(), item.transform);
                var frame = UI(variant < 3 ? "LevelButton" : "Locked", variantGO.transform);
                if (variant < 3)
                {
                    frame.AddComponent<Button>();
                }
                // Every variant has the same Content: an empty Number label and an AdIcon image.
                var content = UI("Content", frame.transform);
                Label("Number", content.transform, "");
                UI("AdIcon", content.transform).AddComponent<Image>();
                // Only variant 1 gets the stars. There are three slots, StarSlot1 to StarSlot3,
                // each holding a Star that starts hidden.
                if (variant == 1)
                {
                    var stars = UI("StarsGroup", variantGO.transform);
                    for (int s = 1; s <= 3; s++)
                    {
                        UI("Star" + s, UI("StarSlot" + s, stars.transform).transform).SetActive(false);
                    }
                }
            }
            // The two cups are children of the item root, not of any variant.
            UI("CupDisabled", item.transform).AddComponent<Image>();
            UI("CupEnabled", item.transform).AddComponent<Image>();
            return item;
        }

        private static Mesh Box(Vector3 size)
        {
            var vertices = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                // Bits 0, 1 and 2 of i choose the sign on x, y and z, giving all eight corners at
                // half the size. For example, i = 5 (binary 101) gives (+x, −y, +z).
                vertices[i] = Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
            }
            return new Mesh { name = "Box", vertices = vertices };
        }

        private static GameObject UI(string name, Transform parent, float x = 0f, float y = 0f)
        {
            // Passing RectTransform at construction makes the object's transform a RectTransform
            // from the start.
            var go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps local coordinates. A null parent leaves the object at the root.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        private static T Screen<T>(string name, Transform canvas) where T : Component
        {
            var screen = UI(name, canvas);
            // The object is deactivated before T is added. A component added to an inactive object
            // does not get Awake or OnEnable until the object is activated.
            screen.SetActive(false);
            return screen.AddComponent<T>();
        }

        private static Button Button(string name, Transform parent)
        {
            var button = UI(name, parent).AddComponent<Button>();
            return button;
        }

        private static Text Label(string name, Transform parent, string text)
        {
            var label = UI(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Toggle Toggle(string name, ControlSettingsStateConnector settings)
        {
            var toggle = UI(name, settings.transform).AddComponent<Toggle>();
            // The Image is added to the toggle's own object.
            toggle.gameObject.AddComponent<Image>();
            // Joining the shared group lets at most one of the three scheme toggles be on at a
            // time.
            toggle.group = settings.toggleGroup;
            return toggle;
        }

        private static GameObject Overlay(Transform parent)
        {
            // The overlay is a "Please wait..." label that starts hidden.
            var overlay = Label("Waiting", parent, "Please wait...").gameObject;
            overlay.SetActive(false);
            return overlay;
        }
    }
}
