using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Scene 1, the game: what the scene file holds. A Canvas with its EventSystem (UIManager and SoundManager
    /// make themselves), fog on, the lights and the player rig: PlayerControl on "Player" (with its
    /// CharacterController) and every inspector field it reads, the camera, one arms model per PersonType, the
    /// walkie-talkie and the joystick. Terrain, enemies, crates and the HUD come from Resources at run time.
    /// </summary>
    public static class GameScene
    {
        /// <summary>The player starts on the middle line of the first streamed tile (Ground_1 at x -35.25).</summary>
        public static readonly Vector3 PlayerStart = new Vector3(-35.25f, 0, 0);

        public static void Build()
        {
            RenderSettings.fog = true;
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var light = new GameObject("Directional Light").AddComponent<Light>();
            light.transform.rotation = Quaternion.Euler(50, -30, 0);
            var night = new GameObject("Night_Mode_Light");
            night.SetActive(false);
            night.AddComponent<Light>().type = LightType.Point;
            var joy = new GameObject("EasyJoystick").AddComponent<EasyJoystick>();
            Rig(light, night, joy);
        }

        static Transform Child(Transform parent, string name, float x, float y, float z)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.localPosition = new Vector3(x, y, z);
            return t;
        }

        static Animator Animate(GameObject go, string controller)
        {
            var ar = go.AddComponent<Animator>();
            ar.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + controller);
            return ar;
        }

        static void Rig(Light light, GameObject night, EasyJoystick joy)
        {
            var player = new GameObject("Player");
            player.transform.position = PlayerStart;
            player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
            var model = Child(player.transform, "Model", 0, 0, 0);
            var checkPoint = Child(model, "CheckPoint", 0, 0, 0.5f);
            var follow = Child(player.transform, "Follow", 0, 0, 0);
            var cam = Child(follow, "Main Camera", 0, 1.6f, 0).gameObject;
            cam.tag = "MainCamera";
            var camera = cam.AddComponent<Camera>();
            var camAR = Animate(cam, "Camera");
            var overlay = Child(cam.transform, "CameraOverlay", 0, 0, 0.5f).gameObject;
            overlay.AddComponent<MeshRenderer>();
            overlay.SetActive(false);
            var skyBG = Child(cam.transform, "SkyBG", 0, 0, 35);
            var interphone = Child(cam.transform, "Interphone", 0.3f, -0.3f, 0.6f).gameObject;
            var interphoneAR = Animate(interphone, "Interphone");
            interphone.SetActive(false);
            // PlayerControl.Start moves the hand to x -9.55 (the muzzle offset), so its parent sits 9.55 right:
            // the shoot points end up on the player's line, 0.3 above the ground (aim rays start 1 higher).
            var hand = Child(Child(player.transform, "Arms", 9.55f, 0, 0), "Hand", -9.55f, 0.3f, 0.4f);
            var persons = new List<Person>();
            for (var pt = PersonType.Pistol; pt <= PersonType.TangMu; pt++)
            {
                var obj = Child(hand, pt.ToString(), 0, 0, 0).gameObject;
                obj.SetActive(false);
                bool handgun = pt == PersonType.Pistol || pt == PersonType.G_1911 || pt == PersonType.G_zuolun;
                var p = new Person
                {
                    dataType = (DataType)(int)pt,
                    obj = obj,
                    ar = Animate(obj, pt == PersonType.MachineGun ? "Arms_Old" : pt == PersonType.Shotgun ? "Arms_Shotgun" : "Arms"),
                    shootPoint = Child(obj.transform, "ShootPoint", 0, 0, 0.6f),
                    fireEffect = Child(obj.transform, "FireEffect", 0, 0, 0.7f),
                    bulletPoint = Child(obj.transform, "BulletPoint", 0.1f, 0, 0.3f),
                    checkPoint = Child(obj.transform, "CheckPoint", 0, -0.3f, 0.1f),
                    fireEffectObjName = handgun ? ObjName.PistolFire : ObjName.QiangFire,
                };
                p.effects_FireBoold.Add(ObjName.Blood_Myst_Cone);
                if (pt == PersonType.Shotgun)
                {
                    obj.AddComponent<SanDanEvent>().ar = p.ar;
                }
                persons.Add(p);
            }
            var pc = player.AddComponent<PlayerControl>();
            pc.person = persons.ToArray();
            pc.personType = PersonType.None;
            pc.modelTran = model;
            pc.handTran = hand;
            pc.followObj = follow;
            pc.camAR = camAR;
            pc.checkPointDefault = checkPoint;
            pc.skyBG = skyBG;
            pc.interphone = interphone.transform;
            pc.interphoneAR = interphoneAR;
            pc.colorObj = new ColorObjInfo { cam = camera, light = light, cameraOverlay = overlay, skyBG = skyBG, Night_Mode_Light = night };
            pc.easyJoy = joy;
            pc.operateType = PlayerOperateType.EasyTouch;
            pc.isProduceEnemy = true;
            pc.isProduceBox = true;
        }
    }
}
