/*
 * Exercises graphics components on the test host: each test builds objects, steps simulated time
 * with Host.Step, then reads back transforms, material offsets and keywords, shader globals or the
 * recorded blits. Add attaches components by class name with their fields set before they wake,
 * and tests that touch static state such as the shake camera, the point-light singleton or fog
 * settings set or restore it themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Graphics components: camera shake, rotation, UV animation, bloom, shader keywords, light globals, lines, camera aim.</summary>
public class EffectsTests : SceneTest
{
    /// <summary>
    /// Shake camera double that counts start and end calls and can refuse to shake.
    /// </summary>
    class Cam : IShakeCamera
    {
        public Transform t = new GameObject("cam").transform;
        public bool can = true;
        public int starts, ends;
        public Vector3 normal;
        public bool CanShake() { return can; }
        public void OnShakeStart() { starts++; }
        public void OnShakeEnd() { ends++; }
        public Transform CameraTransform { get { return t; } }
        public Vector3 GetNormalPosition() { return normal; }
    }

    /// <summary>
    /// Receives the light animation's OnEnd events, recording each state name.
    /// </summary>
    public class Probe : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void OnEnd(string s) { got.Add(s); }
    }

    /// <summary>Adds a component by class name (as a scene or prefab does), its fields set before it wakes when the object is inactive.</summary>
    static Component Add(GameObject go, string type, params object[] fields)
    {
        // Deactivating first makes the component wait for the fields before waking; the earlier
        // active state is restored afterward.
        bool active = go.activeSelf;
        go.SetActive(false);
        // The type is looked up by name in the Game assembly; fields come as name, value pairs.
        Component c = go.AddComponent(Type.GetType(type + ", Game"));
        for (int i = 0; i < fields.Length; i += 2)
            c.GetType().GetField((string)fields[i]).SetValue(c, fields[i + 1]);
        go.SetActive(active);
        return c;
    }

    static void Near(Vector3 want, Vector3 got)
    {
        // Vectors are compared within 0.001 to absorb float rounding from rotations.
        Assert.True((want - got).magnitude < 1e-3f, want + " != " + got);
    }

    static CameraShake.CameraShakeParam Shake(string anim, CameraShake.ShakeBeginType begin, CameraShake.ShakeDirection dir)
    {
        // Linear curve from 0 to 2 over one second, scaled by 3: after t seconds the offset is 6t
        // until the shake ends.
        return new CameraShake.CameraShakeParam { animName = anim, beginType = begin, shakeDirection = dir, shakeCurve = AnimationCurve.Linear(0, 0, 1, 2), shakeTime = 1, valueScale = 3 };
    }

    [Fact]
    public void CameraShakeCopiedFollowsTheCurveAlongTheFaceAndRestoresAtTheEnd()
    {
        Cam cam = new Cam();
        cam.t.position = new Vector3(0, 5, -10);
        Engine.GameTools.shakeCamera = cam;
        CameraShake s = Make<CameraShake>("role");
        s.transform.rotation = Quaternion.Euler(0, 90, 0);
        s.shakeAnimParams.Add(Shake("atk", CameraShake.ShakeBeginType.ANIM_ONHIT, CameraShake.ShakeDirection.FACE_DIR));
        // The shake is begun on an instantiated copy, so the moves below show the copy kept its
        // parameter list.
        s = (CameraShake)UnityEngine.Object.Instantiate(s);
        s.BeginShake("atk", CameraShake.ShakeBeginType.ANIM_ONHIT);
        Host.Step(0.25f);
        // The role faces +x, so 0.25 s gives 0.25 × 2 × 3 = 1.5 along x from the camera's start.
        Near(new Vector3(1.5f, 5, -10), cam.t.position);
        Host.Steps(4, 0.25f);
        // Past the one-second shake the camera is back at its start, with one start and one end.
        Near(new Vector3(0, 5, -10), cam.t.position);
        Assert.Equal((1, 1), (cam.starts, cam.ends));
        // The shake camera is static, so each test clears it.
        Engine.GameTools.shakeCamera = null;
    }

    [Fact]
    public void CameraShakeMatchesNameAndBeginTypeAndStops()
    {
        Cam cam = new Cam();
        Engine.GameTools.shakeCamera = cam;
        CameraShake s = Make<CameraShake>("role");
        s.transform.rotation = Quaternion.Euler(90, 0, 0);
        cam.t.rotation = Quaternion.Euler(0, -90, 0);
        CameraShake.CameraShakeParam follow = Shake("cam", CameraShake.ShakeBeginType.ANIM_ONHIT, CameraShake.ShakeDirection.CAMERA_DIR);
        follow.timeScale = 2;
        follow.moveByTarget = true;
        cam.normal = new Vector3(0, 1, 0);
        s.shakeAnimParams.AddRange(new[] { Shake("atk", CameraShake.ShakeBeginType.ANIM_BEGIN, CameraShake.ShakeDirection.FACE_DIR), Shake("atk", CameraShake.ShakeBeginType.ANIM_ONHIT, CameraShake.ShakeDirection.DOWN_DIR), follow });

        s.BeginShake("atk", CameraShake.ShakeBeginType.ANIM_ONHIT);
        s.BeginShake("cam", CameraShake.ShakeBeginType.ANIM_ONHIT);
        Host.Step(0.25f);
        // The role is pitched 90°, turning its down to -z; the offset, 1.5 after 0.25 s, matches
        // the DOWN_DIR parameter alone.
        Near(new Vector3(0, 0, -1.5f), cam.t.position);
        s.StopShake();
        // The second stop adds no end call, and the camera is back at the origin.
        s.StopShake();
        Near(Vector3.zero, cam.t.position);
        Assert.Equal((1, 1), (cam.starts, cam.ends));

        // No parameter matches cam with ANIM_BEGIN, and a camera that cannot shake refuses the
        // next begin, so starts stays 1.
        s.BeginShake("cam", CameraShake.ShakeBeginType.ANIM_BEGIN);
        cam.can = false;
        s.BeginShake("cam", CameraShake.ShakeBeginType.ANIM_ONHIT);
        Assert.Equal(1, cam.starts);
        cam.can = true;
        s.BeginShake("cam", CameraShake.ShakeBeginType.ANIM_ONHIT);
        // A call while the camera cannot shake leaves the running shake on its camera.
        cam.can = false;
        s.BeginShake("cam", CameraShake.ShakeBeginType.ANIM_ONHIT);
        Host.Step(1.5f);
        // Worked: with timeScale 2 the 1.5 s step reads the curve at 0.75, so 0.75 × 2 × 3 = 4.5
        // along the camera's forward (-x), from its normal position (0,1,0).
        Near(new Vector3(-4.5f, 1, 0), cam.t.position);
        Host.Step(0.75f);
        // At 2.25 s the stretched two-second shake is over and the camera rests at the normal
        // position.
        Near(new Vector3(0, 1, 0), cam.t.position);
        Assert.Equal((2, 2), (cam.starts, cam.ends));
        Engine.GameTools.shakeCamera = null;
    }

    [Fact]
    public void RotationCtrlSpinsInPlaceOrOrbitsTheCenter()
    {
        RotationCtrl spin = Make<RotationCtrl>("spin");
        spin.rotSpeed = 90;
        RotationCtrl orbit = Make<RotationCtrl>("orbit");
        orbit.transform.position = new Vector3(2, 0, 0);
        orbit.centerTransform = new GameObject("center").transform;
        orbit.rotSpeed = 90;
        RotationCtrl roll = Make<RotationCtrl>("roll");
        roll.transform.position = new Vector3(0, 2, 0);
        // Orbiting uses rotationAxis when set, here forward, around the shared centre.
        roll.centerTransform = orbit.centerTransform;
        roll.rotationAxis = Vector3.forward;
        roll.rotSpeed = 90;
        Host.Step(1);
        Near(Vector3.right, spin.transform.forward);
        Near(new Vector3(-2, 0, 0), orbit.transform.position);
        Near(new Vector3(0, -2, 0), roll.transform.position);
        Host.Step(1);
        Near(new Vector3(0, 0, 2), orbit.transform.position);
        orbit.reset = true;
        Host.Step(1);
        Near(new Vector3(-2, 0, 0), orbit.transform.position);
    }

    [Fact]
    public void UVAnimationStepsGridCellsRowByRowAndLoops()
    {
        GameObject go = new GameObject("fx");
        Material m = go.AddComponent<MeshRenderer>().material;
        Add(go, "IzUVAnimation", "_XUnitNum", 4, "_YUnitNum", 2, "_FramePerSecond", 4f, "_PlayMode", IzUVAnimation.PLAY_MODE.LOOP);
        // A 4×2 grid shows one cell at a time: texture scale is 1/4 by 1/2.
        Assert.Equal(new Vector2(0.25f, 0.5f), m.GetTextureScale("_MainTex"));
        Host.Step(0.25f);
        Assert.Equal(new Vector2(0, 0.5f), m.GetTextureOffset("_MainTex"));
        // Cells run left to right along the top row (y offset 0.5) and then the bottom row (0);
        // the seventh step is at cell 6, (0.5, 0), and the ninth wraps to the first.
        Host.Steps(6, 0.25f);
        Assert.Equal(new Vector2(0.5f, 0), m.GetTextureOffset("_MainTex"));
        Host.Steps(2, 0.25f);
        Assert.Equal(new Vector2(0, 0.5f), m.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void UVAnimationOnceHoldsTheLastCellAndOffsetModeScrollsAfterItsDelay()
    {
        GameObject grid = new GameObject("grid"), scroll = new GameObject("scroll");
        Material gm = grid.AddComponent<MeshRenderer>().material;
        Renderer r = scroll.AddComponent<MeshRenderer>();
        // No play mode is given here, and this grid stops on its last cell (0.75, 0) instead of
        // looping.
        Add(grid, "IzUVAnimation", "_XUnitNum", 4, "_YUnitNum", 2, "_FramePerSecond", 4f);
        Add(scroll, "IzUVAnimation", "_OffsetPerSecond", 2f, "_Delay", 0.5f);
        // The scroll renderer starts hidden with offset -1 and shows after the 0.5 s delay at
        // -0.5.
        Assert.Equal((false, new Vector2(-1, 0)), (r.enabled, r.material.GetTextureOffset("_MainTex")));
        Host.Step(0.25f);
        Assert.False(r.enabled);
        Host.Step(0.25f);
        Assert.Equal((true, new Vector2(-0.5f, 0)), (r.enabled, r.material.GetTextureOffset("_MainTex")));
        Host.Steps(10, 0.25f);
        // The scrolling offset reaches 1 by the end of these steps.
        Assert.Equal(new Vector2(1, 0), r.material.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(0.75f, 0), gm.GetTextureOffset("_MainTex"));
        // Reactivating resets the scroll to hidden at -1.
        scroll.SetActive(false);
        scroll.SetActive(true);
        Assert.Equal((false, new Vector2(-1, 0)), (r.enabled, r.material.GetTextureOffset("_MainTex")));
    }

    [Fact]
    public void TextureCoordAnimationScrollsFromTheMaterialsValues()
    {
        GameObject go = new GameObject("water");
        Material m = go.AddComponent<MeshRenderer>().material;
        m.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        Add(go, "IzTextureCoordAnimation", "_OffsetSpeed", new Vector2(1, 0.5f), "_ScaleSpeed", new Vector2(0, 1));
        Host.Steps(2, 0.25f);
        // Worked: offset (0.5,0) + (1,0.5) × 0.5 s = (1, 0.25); scale (1,1) + (0,1) × 0.5 = (1,
        // 1.5), starting from the material's own values.
        Assert.Equal(new Vector2(1, 0.25f), m.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(1, 1.5f), m.GetTextureScale("_MainTex"));
    }

    [Fact]
    public void BloomCameraBlursInPassesWithItsParameters()
    {
        IzFastBloom b = IzFastBloom.CreateBloomCamera(3);
        Camera c = b.GetComponent<Camera>();
        // The camera renders nothing itself (culling mask 0), and its depth comes from the
        // argument.
        Assert.Equal(("BloomCamera", 0, 3f, CameraClearFlags.SolidColor, RenderingPath.VertexLit), (b.name, c.cullingMask, c.depth, c.clearFlags, c.renderingPath));
        Host.Step();
        Assert.Same(c, b.cameraFB);
        // At default settings four blits run, passes 1, 2, 3 and 0; the first shrinks 1280 wide to
        // 320×180, a quarter.
        Assert.Equal(new[] { 1, 2, 3, 0 }, Host.Blits.Select(x => x.pass));
        Host.Blit first = Host.Blits[0], last = Host.Blits[3];
        Assert.Equal((1280, 320, 180), (first.source.width, first.destination.width, first.destination.height));
        // The last pass reads the original source, writes to the screen (null) and takes the third
        // blit's output as _Bloom.
        Assert.Equal((first.source, (RenderTexture)null), (last.source, last.destination));
        Material m = last.material;
        Assert.Equal("JQT4/FastBloom", m.shader.name);
        Assert.Equal(new Vector4(0.5f, 1, 0.25f, 0.75f), m.GetVector("_Parameter"));
        Assert.Equal(Color.gray, m.GetColor("_GlowTintColor"));
        Assert.Same(Host.Blits[2].destination, m.GetTexture("_Bloom"));

        b._resolution = IzFastBloom.Resolution.High;
        b._blurType = IzFastBloom.BlurType.Sgx;
        b._blurIterations = 2;
        Host.Blits.Clear();
        Host.Step();
        // High resolution halves instead of quartering (640 wide), and the Sgx blur with two
        // iterations repeats passes 4 and 5 twice.
        Assert.Equal(new[] { 1, 4, 5, 4, 5, 0 }, Host.Blits.Select(x => x.pass));
        Assert.Equal(640, Host.Blits[0].destination.width);
        Assert.Equal(new Vector4(2, 1, 0.25f, 0.75f), m.GetVector("_Parameter"));
    }

    [Fact]
    public void BloomWithoutItsShaderPassesTheImageThrough()
    {
        string saved = Host.ResourcesPath;
        // An empty resources folder means the bloom shader cannot load.
        Host.ResourcesPath = Directory.CreateTempSubdirectory().FullName;
        try
        {
            IzFastBloom.CreateBloomCamera(0);
            Host.Step();
        }
        finally
        {
            Directory.Delete(Host.ResourcesPath);
            Host.ResourcesPath = saved;
        }
        Host.Blit blit = Assert.Single(Host.Blits);
        // Without the shader a single blit copies the source to the screen with no material.
        Assert.Equal((1280, (Material)null, (RenderTexture)null), (blit.source.width, blit.material, blit.destination));
    }

    [Fact]
    public void ShaderHookerSetsKeywordsOnSharedMaterialsByMode()
    {
        // The material is shared with a renderer outside the actor and starts with a NONE keyword.
        Material m = new Material((Shader)null);
        m.EnableKeyword("NONE");
        new GameObject("other").AddComponent<MeshRenderer>().sharedMaterials = new[] { m };
        ACTOR_SHADER_HOOKER h = Make<ACTOR_SHADER_HOOKER>("actor");
        GameObject part = new GameObject("part");
        part.transform.parent = h.transform;
        // The actor's part is inactive and has an empty material slot; its shared material still
        // gets keywords.
        part.AddComponent<MeshRenderer>().sharedMaterials = new[] { null, m };
        part.SetActive(false);
        h._LightingMode = ACTOR_SHADER_HOOKER.LIGHTING_MODE.NORMAL;
        h._RimLight = h._LinearFog = h._UpdateFrame = true;
        h._RimLightType = ACTOR_SHADER_HOOKER.RIM_LIGHT_TYPE.TYPE_1;
        string[] all = { "NONE", "NORMAL_LIGHTING", "SIMPLE_GL_LIGHTING", "AMAZING_LIGHTING", "TINTAGE", "LINEAR_FOG", "RIM_LIGHT", "RIM_LIGHT_TYPE_0", "RIM_LIGHT_TYPE_1", "MAT_CAP", "CARTOON_TGR" };
        Func<string> on = () => string.Join(" ", all.Where(m.IsKeywordEnabled));
        Host.Step(0.25f);
        // NONE is cleared, and TINTAGE is on without being set here.
        Assert.Equal("NORMAL_LIGHTING TINTAGE LINEAR_FOG RIM_LIGHT RIM_LIGHT_TYPE_1", on());

        h._LightingMode = ACTOR_SHADER_HOOKER.LIGHTING_MODE.SIMPLE_GL;
        h._Tintage = false;
        h._MatCap = true;
        h._RimLightType = ACTOR_SHADER_HOOKER.RIM_LIGHT_TYPE.TYPE_0;
        Host.Step(0.125f);
        // Changes show only after a further 0.25 s: at 0.125 s the old keywords remain.
        Assert.Equal("NORMAL_LIGHTING TINTAGE LINEAR_FOG RIM_LIGHT RIM_LIGHT_TYPE_1", on());
        Host.Step(0.125f);
        Assert.Equal("SIMPLE_GL_LIGHTING LINEAR_FOG RIM_LIGHT RIM_LIGHT_TYPE_0 MAT_CAP", on());

        h._LightingMode = ACTOR_SHADER_HOOKER.LIGHTING_MODE.GL;
        h._CartooTGR = true;
        h._CartoonRampTex = new Texture2D(4, 1);
        Host.Steps(2, 0.25f);
        // In GL mode no lighting keyword is set and rim light is switched off, leaving only its
        // type keyword.
        Assert.Equal("LINEAR_FOG RIM_LIGHT_TYPE_0 MAT_CAP CARTOON_TGR", on());
        Assert.Same(h._CartoonRampTex, Shader.GetGlobalTexture("G_CartoonRampTex"));
        // The hooker rewrote its own fields: lighting mode reads NONE and _RimLight false.
        Assert.Equal((ACTOR_SHADER_HOOKER.LIGHTING_MODE.NONE, false), (h._LightingMode, h._RimLight));
    }

    [Fact]
    public void LightBridgeTurnsTheLightIntoShaderGlobalsByType()
    {
        Light sun = Make<Light>("sun");
        sun.type = LightType.Directional;
        sun.intensity = 0.8f;
        sun.color = new Color(1, 0.5f, 0, 1);
        sun.transform.rotation = Quaternion.Euler(90, 0, 0);
        Add(sun.gameObject, "IzLightParamsBridge");
        Host.Step();
        // The bridge disables the light and zeroes its culling mask, so the light is only passed
        // to shaders.
        Assert.Equal((false, 0), (sun.enabled, sun.cullingMask));
        // Intensity is passed doubled, 0.8 to 1.6; a light pointing down gives an inverse
        // direction of up.
        Assert.Equal((1.6f, sun.color), (Shader.GetGlobalFloat("G_LightIntensity"), Shader.GetGlobalColor("G_LightColor")));
        Near(Vector3.up, Shader.GetGlobalVector("G_InvLightDir"));
        sun.intensity = 0.5f;
        Host.Step();
        // Without _RefreshParamsAlways the globals are set once, and the later 0.5 is not picked
        // up.
        Assert.Equal(1.6f, Shader.GetGlobalFloat("G_LightIntensity"));

        Light spot = Make<Light>("spot");
        spot.type = LightType.Spot;
        spot.transform.position = new Vector3(1, 2, 3);
        Add(spot.gameObject, "IzLightParamsBridge", "_RefreshParamsAlways", true);
        Host.Step();
        Near(new Vector3(1, 2, 3), Shader.GetGlobalVector("G_LightPos"));
        Near(-Vector3.forward, Shader.GetGlobalVector("G_InvLightDir"));
        spot.range = 7;
        spot.spotAngle = 45;
        Host.Step();
        // With _RefreshParamsAlways the range and angle follow each step, and the default
        // intensity 1 reads 2.
        Assert.Equal((7f, 45f, 2f), (Shader.GetGlobalFloat("G_LightRange"), Shader.GetGlobalFloat("G_LightSpotAngle"), Shader.GetGlobalFloat("G_LightIntensity")));

        Light point = Make<Light>("point");
        point.transform.position = new Vector3(4, 5, 6);
        point.range = 3;
        Add(point.gameObject, "IzLightParamsBridge");
        Host.Step();
        Near(new Vector3(4, 5, 6), Shader.GetGlobalVector("G_LightPos"));
        Assert.Equal(3f, Shader.GetGlobalFloat("G_LightRange"));
        // A light left at its default type sends position and range; with no rotation its inverse
        // direction is -z.
        Near(-Vector3.forward, Shader.GetGlobalVector("G_InvLightDir"));
    }

    [Fact]
    public void RenderSettingsBridgeSetsFogGlobals()
    {
        float start = RenderSettings.fogStartDistance, end = RenderSettings.fogEndDistance;
        RenderSettings.fogStartDistance = 10;
        RenderSettings.fogEndDistance = 60;
        IzRenderSettingsBridge b = Make<IzRenderSettingsBridge>();
        Host.Step();
        // Fog distance is far minus near: 60 - 10 = 50.
        Assert.Equal((10f, 60f, 50f, RenderSettings.fogColor), (Shader.GetGlobalFloat("g_fogNear"), Shader.GetGlobalFloat("g_fogFar"), Shader.GetGlobalFloat("g_fogDist"), Shader.GetGlobalColor("g_fogColor")));
        RenderSettings.fogEndDistance = 30;
        Host.Step();
        // Without refresh the later far value is not picked up.
        Assert.Equal(60f, Shader.GetGlobalFloat("g_fogFar"));
        b._RefreshParamsAlways = true;
        Host.Step();
        // With refresh on, 30 - 10 = 20.
        Assert.Equal(20f, Shader.GetGlobalFloat("g_fogDist"));
        // Fog settings are global, so they are restored.
        RenderSettings.fogStartDistance = start;
        RenderSettings.fogEndDistance = end;
    }

    [Fact]
    public void RolePointLightTakesTheSceneLightAndFadesBackToEmpty()
    {
        // The singleton is static and reset so earlier tests do not leave a controller behind.
        IzRolePointLightCtrl.ms_kSig = null;
        GameObject scene = new GameObject(IzRolePointLightCtrl.ROLE_POINT_LIGHT_NAME);
        Light l = scene.AddComponent<Light>();
        l.intensity = 0.8f;
        l.range = 5;
        // Each one-second state fires OnEnd with its own name.
        Func<string, Animator.State> state = n => new Animator.State { name = n, length = 1, events = new[] { new AnimationEvent { functionName = "OnEnd", stringParameter = n } } };
        scene.AddComponent<Animator>().states = new[] { state("hit"), state("empty") };
        scene.AddComponent<Probe>();
        IzRolePointLightCtrl ctrl = Make<IzRolePointLightCtrl>("role");
        ctrl.transform.position = new Vector3(1, 0, 0);
        Assert.True(ctrl.Initialize(ctrl.transform, null));
        Light copy = ctrl.sceneLight;
        // Initialize hides the scene light and uses a disabled copy under the role with culling
        // mask 0.
        Assert.Equal((false, ctrl.transform, false, 0), (scene.activeSelf, copy.transform.parent, copy.enabled, copy.cullingMask));
        Host.Step();
        // The light sits 1.2 above the role; range is passed as is and intensity doubled, 0.8 to
        // 1.6.
        Near(new Vector3(1, 1.2f, 0), Shader.GetGlobalVector("g_PointLightPos"));
        Assert.Equal((5f, 1.6f, Color.white), (Shader.GetGlobalFloat("g_PointLightRange"), Shader.GetGlobalFloat("g_PointLightIntensity"), Shader.GetGlobalColor("g_PointLightColor")));
        ctrl.enable = false;
        // Turning enable off zeroes the intensity at once; turning it on restores it after a step.
        Assert.Equal(0f, Shader.GetGlobalFloat("g_PointLightIntensity"));
        ctrl.enable = true;
        Host.Step();
        Assert.Equal(1.6f, Shader.GetGlobalFloat("g_PointLightIntensity"));

        ctrl.PlayLightAni("hit");
        Host.Steps(2);
        // The copy plays hit and then empty, each reporting OnEnd.
        Assert.Equal(new[] { "hit", "empty" }, copy.GetComponent<Probe>().got);
        ctrl.Release();
        // Release clears the singleton and detaches the copy.
        Assert.Null(IzRolePointLightCtrl.ms_kSig);
        Assert.Null(copy.transform.parent);
        // The next role finds no light: the scene's is off and the first role's copy is named "(Clone)".
        IzRolePointLightCtrl next = Make<IzRolePointLightCtrl>("role2");
        Assert.False(next.Initialize(next.transform, null));
    }

    [Fact]
    public void RolePointLightWithoutSceneLightReleasesItselfAndRefusesDuplicates()
    {
        IzRolePointLightCtrl.ms_kSig = null;
        IzRolePointLightCtrl a = Make<IzRolePointLightCtrl>("a"), b = Make<IzRolePointLightCtrl>("b");
        // The first controller keeps the singleton, and the second is logged as a duplicate.
        Assert.Same(a, IzRolePointLightCtrl.ms_kSig);
        Assert.Contains(Host.Log, x => x.Contains("duplicate"));
        a.enable = false;
        // a.enable still reads true after the assignment, while the duplicate b reads false.
        Assert.Equal((true, false), (a.enable, b.enable));
        // A scene transform without the role light makes Initialize fail and clear the singleton,
        // and the controller is destroyed by the next frame.
        Assert.False(a.Initialize(a.transform, new GameObject("scene").transform));
        Assert.Null(IzRolePointLightCtrl.ms_kSig);
        Host.Step();
        // a == null uses Unity's overloaded equality, which is true once the component is
        // destroyed.
        Assert.True(a == null);
    }

    [Fact]
    public void LineSpliterSpacesThePointsEvenly()
    {
        LineRenderer lr = Make<LineRenderer>("line");
        IzLineRenderSpliter s = lr.gameObject.AddComponent<IzLineRenderSpliter>();
        s._EndPos = new Vector3(0, 0, 6);
        s._SplitNum = 4;
        Func<float[]> zs = () => Enumerable.Range(0, lr.positionCount).Select(i => lr.GetPosition(i).z).ToArray();
        Host.Step();
        // No positions until Refresh is called or _UpdateFrame is set.
        Assert.Empty(zs());
        s.Refresh();
        // _SplitNum points are spaced evenly from the origin to _EndPos: 6 over 3 gaps gives 2.
        Assert.Equal(new[] { 0f, 2, 4, 6 }, zs());
        s._SplitNum = 3;
        s._UpdateFrame = true;
        Host.Step();
        // With _UpdateFrame each step re-splits with the current _SplitNum.
        Assert.Equal(new[] { 0f, 3, 6 }, zs());

        IzLineRenderSpliter bare = Make<IzLineRenderSpliter>("bare");
        bare._UpdateFrame = true;
        Host.Step();
        bare.Refresh();
        // On an object without a LineRenderer, stepping and Refresh log no error.
        Assert.DoesNotContain(Host.Log, x => x.StartsWith("ERROR"));
    }

    [Fact]
    public void MaxCameraAddsACameraAndLooksAtItsSiblingTarget()
    {
        Transform rig = new GameObject("rig").transform, target = new GameObject("Cam01.Target").transform;
        IzForMaxCameraAni cam = Make<IzForMaxCameraAni>("Cam01"), lone = Make<IzForMaxCameraAni>("Cam01");
        cam.transform.parent = rig;
        target.parent = rig;
        target.position = new Vector3(10, 0, 0);
        Host.Step();
        Camera c = cam.GetComponent<Camera>();
        // The controller adds a Camera with forward rendering and occlusion culling off.
        Assert.Equal((c, RenderingPath.Forward, false), (cam._CtrlCamera, c.renderingPath, c.useOcclusionCulling));
        // It aims at the sibling named with its own name plus .Target, following it each step.
        Near(Vector3.right, cam.transform.forward);
        target.position = new Vector3(0, 0, -10);
        Host.Step();
        Near(-Vector3.forward, cam.transform.forward);
        // Without a parent there is no sibling target, and the camera keeps facing +z.
        Assert.Null(lone._LookAtTarget);
        Near(Vector3.forward, lone.transform.forward);
    }
}
