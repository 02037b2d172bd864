/*
 * Loads levels and checks what they build: spawned schemes, the parked car, target places, the
 * looping city sound, weather settings, cars prepared from a scheme, mesh combining and additive
 * scene loading. Part builds a static object with a mesh of a given vertex count and one material
 * under an optional parent, so the optimizer test can assemble a tile by hand. Some tests change
 * prefabs loaded from Resources, or register a resource, before loading, so the level they load
 * uses those changes.
 */
using System.Linq;
using Cars;
using Common.Managers;
using Example;
using GameCore;
using Maps;
using Maps.Elements;
using Maps.Schemes;
using States;
using UnityEngine;
using Xunit;
using static Maps.WeatherManager;
using static UnityEngine.RenderSettings;

namespace Tests
{
    public class LevelLoadingTests : SceneTest
    {
        private static GameObject Part(string name, GameObject parent, int count, Material material)
        {
            var part = new GameObject(name) { isStatic = true };
            // false keeps the local values as they are; a null parent leaves the object at the
            // root.
            part.transform.SetParent(parent?.transform, false);
            part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[count] };
            part.AddComponent<MeshRenderer>().sharedMaterials = new[] { material };
            return part;
        }

        [Fact]
        public void LevelSpawnsItsSchemesAndCityTrafficLoop()
        {
            // Level 2 is expected to combine its meshes into one of 16 vertices and to place its
            // parked car, with a Pickup visual, at (-6, 0.01, 0).
            var level = Load(2);
            Assert.Contains("ParkInAreas", Program.Describe());
            Assert.Equal(16, level.FindChildRecursively("Combined Mesh").GetComponent<MeshFilter>().sharedMesh.vertexCount);
            var parked = level.GetComponentInChildren<Car>().transform;
            Assert.True(parked.position == new Vector3(-6f, 0.01f, 0f) && parked.FindChild("Pickup(Clone)"));
            var scheme = level.GetComponentsInChildren<TargetPlaceScheme>()[1];
            var place = level.GetComponentsInChildren<TargetPlaceController>()[1];
            // The second target place gets order 1 and the scheme's nav points by value: equal
            // contents, but not the same list.
            Assert.Equal((1, false), (place.targetPlaceOrder, scheme.navPoints == place.navPoints));
            Assert.Equal(scheme.navPoints, place.navPoints);
            var city = level.GetComponent<AudioSource>();
            Assert.True(city.isPlaying && city.loop && city.volume == 0.5f);
            // The city loop is expected to start at least one second away from both ends of the
            // clip.
            Assert.InRange(city.time, 1f, city.clip.length - 1f);
            Assert.Equal(("City traffic", "Master"), (city.clip.name, city.outputAudioMixerGroup.name));
            // Loading level 2 a second time places the parked car at the same height.
            Assert.Equal(0.01f, Load(2).GetComponentInChildren<Car>().transform.position.y);
        }

        [Fact]
        public void NextLevelReplacesLastAndOneWithoutPrefabChangesNothing()
        {
            // Registering the medium Hatchback under the SMALL path lets the spawner, switched to
            // SMALL on the level 2 prefab, find a visual.
            Host.RegisterResource("Cars/Visualisations/SMALL/Hatchback", Resources.Load<GameObject>("Cars/Visualisations/MEDIUM/Hatchback"));
            Resources.Load<GameObject>("Levels/Level2").GetComponentInChildren<SpawnerScheme>().sizeToSpawn = Cars.Skeletons.VisualisationsLoader.Size.SMALL;
            var old = Load(2);
            var places = old.GetComponentsInChildren<TargetPlaceController>();
            var level = Load(4);
            var weather = Manager.Get<WeatherManager>().currentWeatherInfo;
            // Loading level 4 deactivates level 2's target places at once, while the old level
            // object is gone only after 400 frames.
            Assert.All(places, p => Assert.False(p.gameObject.activeSelf));
            Assert.Equal(weather.hasHalosAndLights, level.FindChildRecursively("Halo").gameObject.activeSelf);
            Host.Frame(400);
            Assert.True(old == null);
            // Two spawned cars are expected to be moving faster than 9.9 along z with Hatchback
            // visuals.
            Assert.Equal(2, level.GetComponentInChildren<CarSpawner>().GetComponentsInChildren<Car>().Count(c => c.body.velocity.z > 9.9f && c.transform.FindChild("Hatchback(Clone)")));
            var loader = Singleton<RuntimeLevelLoader>.get;
            Manager.Get<LevelsManager>().currentChoosedLevelNo = 5;
            // Level 5 has no prefab, so loading returns false and leaves the loaded level and the
            // weather as they were.
            Assert.False(loader.LoadCurrentLevel());
            Assert.Equal((level, weather), (loader.loadedLevel.transform, Manager.Get<WeatherManager>().currentWeatherInfo));
        }

        [Fact]
        public void WeatherAppliesFirstConfigOfTypeAndKeepsItForMissingOne()
        {
            var weather = Object.FindObjectOfType<WeatherManager>();
            // weatherInfos[1] is the night config; a second NIGHT entry is added behind it, and
            // the first one is expected to win.
            var night = weather.weatherInfos[1];
            weather.weatherInfos.Add(new WeatherInfo { type = WeatherType.NIGHT });
            weather.SetWeather(WeatherType.NIGHT);
            // NIGHT_RAINY has no config here, so the night settings stay in place.
            weather.SetWeather(WeatherType.NIGHT_RAINY);
            Assert.Equal((night, night.skyboxMaterial, night.skyboxMaterial), (weather.currentWeatherInfo, skybox, CameraController.get.skyboxMaterial));
            Assert.Equal((0.2f, Color.black, 0.3f), (weather.globalDirectionalLight.intensity, ambientSkyColor, ambientIntensity));
            Assert.Equal((UnityEngine.Rendering.AmbientMode.Flat, true, FogMode.Linear, Color.black, 65f, 80f), (ambientMode, fog, fogMode, fogColor, fogStartDistance, fogEndDistance));
        }

        [Fact]
        public void CarSchemePreparesSkeletonAtItsPoseOnOtherGroundOrForceY()
        {
            Load(1);
            var scheme = new GameObject().AddComponent<CarScheme>();
            // The level 2 spawner's skeleton prefab is changed in place: yaw 10, scale 2 and a
            // collider center one unit down.
            var prefab = scheme.prefab = Resources.Load<GameObject>("Levels/Level2").GetComponentInChildren<SpawnerScheme>().skeletonToSpawn.gameObject;
            prefab.transform.rotation = Quaternion.Euler(0f, 10f, 0f);
            prefab.transform.localScale = Vector3.one * 2f;
            prefab.GetComponent<BoxCollider>().center = Vector3.down;
            scheme.transform.rotation = Quaternion.Euler(0f, 20f, 0f);
            scheme.transform.localScale = Vector3.one * 3f;
            scheme.forceY = -7f;
            // Yaws add, 10 + 20 = 30, and scales multiply, 2 × 3 = 6. At x 0 the car is expected
            // at y 0.01, and at x 50 at forceY, -7.
            foreach (var x in new[] { 0f, 50f })
            {
                scheme.transform.position = new Vector3(x, 0f, 0f);
                var car = scheme.PrepareGameModeGO().transform;
                scheme.AdjustPositionByRaycastDown(car.gameObject);
                Assert.True(car.position == new Vector3(x, x > 0f ? -7f : 0.01f, 0f) && car.localScale == Vector3.one * 6f && car.FindChild("Sedan(Clone)"));
                Assert.Equal(30f, car.eulerAngles.y, 3);
            }
        }

        [Fact]
        public void OptimizerCombinesMatchingMeshesInChunksKeepingChildren()
        {
            var wall = new Material();
            // The expected single-material meshes put the tile's 40000 vertices alone, and the
            // house's 30000 together with the 8-vertex shed, 30008.
            var root = Part("Tile", null, 40000, wall);
            var house = Part("House", root, 30000, wall);
            // Moving is made non-static, Solid gets a collider, Baked's mesh is uploaded with
            // markNoLongerReadable true, and Glass has a null material. All five, Tree included,
            // are expected to end up as children of the tile.
            var kept = new[] { "Tree", "Moving", "Solid", "Baked", "Glass" }.Select(n => Part(n, house, 8, n == "Glass" ? null : wall)).ToArray();
            kept[1].isStatic = false;
            kept[2].AddComponent<BoxCollider>();
            kept[3].GetComponent<MeshFilter>().sharedMesh.UploadMeshData(true);
            var shed = Part("Shed", root, 8, wall);
            var glass = new Material();
            foreach (var window in new[] { Part("Window", root, 4, wall), Part("Window", root, 4, wall) })
            {
                // Each window uses wall and glass in two submeshes, with triangles (0, 1, 2) and
                // (1, 2, 3).
                window.GetComponent<Renderer>().sharedMaterials = new[] { wall, glass };
                var mesh = window.GetComponent<MeshFilter>().sharedMesh;
                mesh.subMeshCount = 2;
                mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
                mesh.SetTriangles(new[] { 1, 2, 3 }, 1);
            }
            new TileOptimizer(root.transform);
            Host.Frame();
            var combined = root.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined Mesh").ToLookup(f => f.GetComponent<Renderer>().sharedMaterials.Length, f => f.sharedMesh);
            Assert.Equal(new[] { 40000, 30008 }, combined[1].Select(m => m.vertexCount));
            var windows = combined[2].Single();
            // In the two-material result, the windows' submesh 0 starts at vertices 0 and 4 and
            // submesh 1 at 8 and 12. So (1, 2, 3) becomes (9, 10, 11) and (13, 14, 15).
            Assert.Equal(new[] { new[] { 0, 1, 2, 4, 5, 6 }, new[] { 9, 10, 11, 13, 14, 15 } }, new[] { windows.GetTriangles(0), windows.GetTriangles(1) });
            // The tile object stays but without its own MeshFilter, while the house and shed
            // objects are destroyed.
            Assert.True(root && !root.GetComponent<MeshFilter>() && !house && !shed);
            Assert.All(kept, go => Assert.True(go && go.transform.parent == root.transform));
        }

        [Fact]
        public void MainSceneLoadsAdditivelyAndTexturesSetOnStart()
        {
            int loaded = 0;
            // The callback counts loads; after 3 frames it is expected to have run once, with two
            // GameStarter objects present.
            new GameObject().AddComponent<LoadMainSceneAdditively>().onLoaded = () => loaded++;
            var car = Part("Car", null, 8, new Material()).AddComponent<SetMainTextureOnStart>();
            car.mainTexture = new Texture();
            Host.Frame(3);
            Assert.Equal((1, 2), (loaded, Object.FindObjectsOfType<GameStarter>().Length));
            // Assert.Same checks that the very texture object ends up on the renderer's shared
            // material.
            Assert.Same(car.mainTexture, car.GetComponent<Renderer>().sharedMaterial.mainTexture);
        }
    }
}
