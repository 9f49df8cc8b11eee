/*
 * Builds in code the prefabs that other scripts fetch from EngineHost by name. RegisterAll
 * registers a builder for the level button, the goods item and the pooled 3D sound, plus a garage
 * model and a game car for each entry of the Cars table, keyed by the entry's index. GameCar lays
 * out the chassis, wheels, windscreen, engine audio and chase camera from that entry's dimensions.
 * BuildDummy then seats the dummy with a simple model and a disabled ragdoll of six trigger boxes.
 * Each builder wires the parts into the script that uses them through chained Set calls or public
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The prefab assets the data (CarsList) and the scripts name: the level button, the goods item,
    /// the pooled 3D sound, and per car its garage model and its game car with the dummy.
    /// World units are 6 per metre (MagicNumbers.ConvertToRealMetras).
    /// </summary>
    static class Prefabs
    {
        /// <summary>Per car: body size, mass, drive and handling, as set on each car prefab.</summary>
        class CarSpec
        {
            /// <summary>
            /// model names the garage body, its renderer and its paint material.
            /// </summary>
            public string model;
            public Vector3 size;          // chassis box (width, height, length)
            public float mass;
            public CarController.TypePrivod drive;
            public float wheelRadius;
            /// <summary>
            /// mulBoost and maxSteerAngle go to CarController unchanged.
            /// </summary>
            public float mulBoost;
            public float maxSteerAngle;
            public Vector3 drag;
        }

        /// <summary>
        /// A car's position in this array is its id in the prefab names: 0 Hatchback, 1 Sedan, 2
        /// Supercar. Sizes are in world units, so the hatchback's length of 24 is 4 m.
        /// </summary>
        static readonly CarSpec[] Cars =
        {
            new CarSpec { model = "Hatchback", size = new Vector3(10, 8, 24), mass = 500, drive = CarController.TypePrivod.Forward,
                wheelRadius = 2f, mulBoost = 6f, maxSteerAngle = 1.2f, drag = new Vector3(0, 0, 8) },
            new CarSpec { model = "Sedan", size = new Vector3(11, 8, 28), mass = 560, drive = CarController.TypePrivod.Back,
                wheelRadius = 2.2f, mulBoost = 7f, maxSteerAngle = 1.2f, drag = new Vector3(0, 0, 8) },
            new CarSpec { model = "Supercar", size = new Vector3(11, 6.5f, 27), mass = 540, drive = CarController.TypePrivod.Full,
                wheelRadius = 2.1f, mulBoost = 3.5f, maxSteerAngle = 1f, drag = new Vector3(0, 0, 8) },
        };

        public static void RegisterAll()
        {
            EngineHost.RegisterPrefab("LevelButton", LevelButton);
            EngineHost.RegisterPrefab("GoodsItem", GoodsItem);
            EngineHost.RegisterPrefab("Sound3D", Sound3D);
            // With three cars this adds PlatformCar_0 to _2 and GameCar_0 to _2, six car prefabs
            // on top of the three fixed ones.
            for (int i = 0; i < Cars.Length; i++)
            {
                // The copy gives each lambda its own id; the shared loop variable would leave
                // every lambda at Cars.Length.
                int id = i;
                EngineHost.RegisterPrefab("PlatformCar_" + id, () => PlatformCar(id));
                EngineHost.RegisterPrefab("GameCar_" + id, () => GameCar(id));
            }
        }

        static GameObject LevelButton()
        {
            // The prefab root has no parent until a copy is placed.
            var go = Ui.Node("LevelButton", null);
            var levelButton = go.AddComponent<LevelButon>();
            var title = Ui.Label("LevelName", go.transform, "");
            var ico = Ui.Picture("LevelIco", go.transform, null);
            var price = Ui.Money("LevelPrice", go.transform, TypeGoods.Money, "");
            // Bound to the component itself, so each copy's button loads its own level.
            Ui.AddButton(go, levelButton.LoadLevel);
            levelButton.Set("LevelName", title)
                .Set("LevelIco", ico)
                .Set("bBuy", price)
                .Set("FineStartLevelSound", (SoundName)"StartLevel")
                .Set("FineBuyLevelSound", (SoundName)"BuyLevel");
            return go;
        }

        static GameObject GoodsItem()
        {
            var go = Ui.Node("GoodsItem", null);
            var item = go.AddComponent<GoodsItem>();
            var title = Ui.Label("GoodsTitle", go.transform, "");
            var ico = Ui.Picture("GoodsIco", go.transform, "Ico_Money");
            // The goods icon is fixed at 120 by 120 and starts with the Ico_Money sprite.
            ico.rectTransform.sizeDelta = new Vector2(120, 120);
            var description = Ui.Label("GoodsDescription", go.transform, "");
            var price = Ui.Label("GoodsPrice", go.transform, "");
            Ui.AddButton(go, item.Buy);
            item.Set("title", title)
                .Set("ico", ico)
                .Set("descriptions", description)
                .Set("price", price);
            return go;
        }

        static GameObject Sound3D()
        {
            var go = new GameObject("Sound3D");
            go.AddComponent<AudioSource>().playOnAwake = false;
            return go;
        }

        static Material NewMaterial(string name)
        {
            // Each call makes a new Material, so every caller gets its own instance.
            return new Material(Shader.Find("Standard")) { name = name };
        }

        static GameObject PlatformCar(int id)
        {
            // The garage car is only a model holder with one fresh paint material; it has no
            // physics.
            CarSpec spec = Cars[id];
            var go = new GameObject("PlatformCar_" + id);
            var body = new GameObject(spec.model + "Model");
            body.transform.SetParent(go.transform, false);
            body.AddComponent<MeshRenderer>().sharedMaterials = new[] { NewMaterial(spec.model + "Paint") };
            return go;
        }

        /// <summary>
        /// The game car: tag "Car", Rigidbody, a chassis box clear of the ground standing on four
        /// wheels, engine sound, glass, its camera and the dummy at the wheel.
        /// </summary>
        static GameObject GameCar(int id)
        {
            // An id outside 0 to 2 throws on this index.
            CarSpec spec = Cars[id];
            var car = new GameObject("GameCar_" + id) { tag = "Car" };
            var rb = car.AddComponent<Rigidbody>();
            rb.mass = spec.mass;

            float r = spec.wheelRadius;
            float halfW = spec.size.x / 2, halfL = spec.size.z / 2;
            var chassis = car.AddComponent<BoxCollider>();
            // Bottom half a unit above the wheels' lowest point, so only the wheels touch the ground.
            chassis.center = new Vector3(0, r + 0.5f + spec.size.y / 2, 0);
            chassis.size = spec.size;

            // This local function captures car and r. Every wheel is centred at height r, so its
            // bottom is at the car's local y = 0.
            Wheel Wheel(string name, float x, float z)
            {
                var w = new GameObject(name);
                w.transform.SetParent(car.transform, false);
                w.transform.localPosition = new Vector3(x, r, z);
                var collider = w.AddComponent<WheelCollider>();
                collider.radius = r;
                return w.AddComponent<Wheel>();
            }
            // The wheels sit 1 unit in from each side and 5 in from each end; for the hatchback
            // they are at x = ±4 and z = ±7.
            var fl = Wheel("WheelFL", -halfW + 1, halfL - 5);
            var fr = Wheel("WheelFR", halfW - 1, halfL - 5);
            var bl = Wheel("WheelBL", -halfW + 1, -halfL + 5);
            var br = Wheel("WheelBR", halfW - 1, -halfL + 5);

            // Windscreen ahead of the driver; its glass breaks when the dummy goes through.
            float roof = r + 0.5f + spec.size.y;
            var glassMaterial = NewMaterial("Glass");
            var glass = new GameObject("Glass");
            glass.transform.SetParent(car.transform, false);
            glass.transform.localPosition = new Vector3(0, roof - 2.5f, 3.5f);
            var glassRenderer = glass.AddComponent<MeshRenderer>();
            // The second slot holds the same glassMaterial instance that CarController receives as
            // glassMaterial.
            glassRenderer.sharedMaterials = new[] { NewMaterial(spec.model + "Paint"), glassMaterial };
            var particle = new GameObject("GlassParticle");
            particle.transform.SetParent(glass.transform, false);
            // The particle object starts inactive under the glass.
            particle.SetActive(false);

            var engine = new GameObject("Engine");
            engine.transform.SetParent(car.transform, false);
            // For the hatchback the engine object sits at height 4, 3 units behind the front of
            // the chassis box at z = 7.
            engine.transform.localPosition = new Vector3(0, r + 2, halfL - 3);
            var engineSource = engine.AddComponent<AudioSource>();
            engineSource.clip = Ui.Clip("Engine", 3);
            engineSource.loop = true;
            engineSource.playOnAwake = false;
            // The engine loop and the nitro loop are two AudioSources on one object; EngineSound
            // receives both.
            var nitroSource = engine.AddComponent<AudioSource>();
            nitroSource.clip = Ui.Clip("Nitro", 4);
            nitroSource.loop = true;
            nitroSource.playOnAwake = false;
            var engineSound = engine.AddComponent<EngineSound>();
            engineSound.Set("engineSource", engineSource)
                .Set("nitroSource", nitroSource)
                .Set("minPitch", 0.6f)
                .Set("maxPitch", 1.8f)
                .Set("startNitroPitch", 1.2f);

            var cam = new GameObject("CarCamera");
            cam.transform.SetParent(car.transform, false);
            // The camera sits 6 above the roof and 18 behind the rear, at (0, 16.5, -30) for the
            // hatchback. A positive x angle of 10 tips it down.
            cam.transform.localPosition = new Vector3(0, roof + 6, -halfL - 18);
            cam.transform.localEulerAngles = new Vector3(10, 0, 0);
            cam.AddComponent<Camera>().fieldOfView = 80;

            // The seat is 1.5 above the wheel centres, 3.5 for the hatchback.
            BuildDummy(car.transform, r + 1.5f);

            car.AddComponent<CarController>()
                .Set("typePrivod", spec.drive)
                .Set("typeRotateWheels", CarController.TypePrivod.Forward)
                .Set("forwardLeftWheel", fl)
                .Set("forwardRighttWheel", fr)
                .Set("backLeftWheel", bl)
                .Set("backRighttWheel", br)
                .Set("Drag", spec.drag)
                .Set("glassParticle", particle)
                .Set("glass", (Renderer)glassRenderer)
                .Set("glassMaterial", glassMaterial)
                .Set("glassSound", (SoundName)"Glass")
                .Set("EngineSound", engineSound)
                .Set("HitCarSounds", new SoundName[] { "HitCar1", "HitCar2" })
                .Set("mulBoost", spec.mulBoost)
                .Set("maxSteerAngle", spec.maxSteerAngle);
            return car;
        }

        /// <summary>
        /// The dummy at the wheel, tagged "Manikin" throughout: a simple seated model shown while
        /// driving and the ragdoll (inactive until the crash) with its six scored body parts.
        /// </summary>
        static void BuildDummy(Transform car, float seat)
        {
            var dummy = new GameObject("Manikin") { tag = "Manikin" };
            dummy.transform.SetParent(car, false);
            // The dummy is 1.5 to the left of the centre line and 2 back; its body has a mass of
            // 5.
            dummy.transform.localPosition = new Vector3(-1.5f, seat, -2);
            var body = dummy.AddComponent<Rigidbody>();
            body.mass = 5;

            var simple = new GameObject("SimpleManikin") { tag = "Manikin" };
            simple.transform.SetParent(dummy.transform, false);
            simple.AddComponent<MeshRenderer>().sharedMaterials = new[] { NewMaterial("Dummy") };

            var ragdoll = new GameObject("Ragdoll") { tag = "Manikin" };
            ragdoll.transform.SetParent(dummy.transform, false);

            // Seated: the torso, arms and legs rest at seat level, the head on top.
            var parts = new[]
            {
                Part(ragdoll.transform, "Head", new Vector3(0, 5.8f, 0), new Vector3(1.6f, 1.6f, 1.6f)),
                Part(ragdoll.transform, "Torso", new Vector3(0, 2.5f, 0), new Vector3(3f, 5f, 1.8f)),
                Part(ragdoll.transform, "LeftArm", new Vector3(-2.1f, 2.2f, 0.8f), new Vector3(1f, 4.4f, 1f)),
                Part(ragdoll.transform, "RightArm", new Vector3(2.1f, 2.2f, 0.8f), new Vector3(1f, 4.4f, 1f)),
                Part(ragdoll.transform, "LeftLeg", new Vector3(-0.8f, 0.6f, 2.6f), new Vector3(1.2f, 1.2f, 5f)),
                Part(ragdoll.transform, "RightLeg", new Vector3(0.8f, 0.6f, 2.6f), new Vector3(1.2f, 1.2f, 5f)),
            };
            // The ragdoll is turned off after its parts are built. Inactive objects are not
            // simulated, so the part bodies stay still inside the car.
            ragdoll.SetActive(false);

            var hands = new GameObject("SteeringHands") { tag = "Manikin" };
            hands.transform.SetParent(dummy.transform, false);
            hands.transform.localPosition = new Vector3(0, 3.5f, 3);
            var watch = new GameObject("WatchPoint") { tag = "Manikin" };
            watch.transform.SetParent(dummy.transform, false);
            // The watch point is level with the head's centre.
            watch.transform.localPosition = new Vector3(0, 5.8f, 0);

            var manikin = dummy.AddComponent<ManikinScript>();
            manikin.ragdollManicken = ragdoll;
            manikin.SimpleManicken = simple;
            manikin.Body = body;
            // CriticalColliders are the six box colliders that Part returns.
            manikin.CriticalColliders = parts;
            manikin.steeringHands = hands.transform;
            manikin.watchCameraPoint = watch.transform;
            manikin.Set("ScreamSound", (SoundName)"Scream")
                .Set("HitManikinSounds", new SoundName[] { "HitManikin1", "HitManikin2" });
        }

        /// <summary>
        /// Gives each body part its own Rigidbody, a box of the given size, and two scripts that
        /// both get the part's name.
        /// </summary>
        static Collider Part(Transform parent, string part, Vector3 at, Vector3 size)
        {
            var go = new GameObject(part) { tag = "Manikin" };
            go.transform.SetParent(parent, false);
            go.transform.localPosition = at;
            go.AddComponent<Rigidbody>();
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            // A trigger while the dummy sits in the car; ManikinScript makes it solid once thrown.
            box.isTrigger = true;
            go.AddComponent<RigidBodyCenterOfMass>();
            go.AddComponent<ManikinHitDetecter>().bodyPart = part;
            go.AddComponent<BodyPart>().part = part;
            return box;
        }
    }
}
