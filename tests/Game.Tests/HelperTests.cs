/*
 * Each test builds a small scene of GameObjects and checks one helper type against it.
 * IzFloatPrecastCurve.ms_kSig is static, so its test clears it before and after. Owner records
 * every callback it receives as text, so one list shows which forwarders reached it and in what
 * order. Frame-driven behaviour such as Delay is advanced with Host.Step and Host.Steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Node walks, float curves, props proxy, helpers, control types, event forwarders, delayed show.</summary>
public class HelperTests : SceneTest
{
    public class Solo : Singleton<Solo> { }

    public class SoloMB : SingletonMonoBehaviour<SoloMB> { }

    /// <summary>
    /// Implements every callback interface the forwarders target and logs each call with its
    /// arguments.
    /// </summary>
    class Owner : IAniEventCallback, ICatchAnimCallBack, IChainSkillAnimCallBack, InterfaceCommonEffect, IzCollider
    {
        public List<string> got = new List<string>();
        public void OnAniEnd(string s, bool b) { got.Add("ani " + s + " " + b); }
        public void OnCatchAniEnd(string s) { got.Add("catch " + s); }
        public void OnEffectAniEnd(string s, int i) { got.Add("chain " + s + " " + i); }
        public void OnHit(string s) { got.Add("hit " + s); }
        public void OnEnd(string s) { got.Add("end " + s); }
        public void OnDisable() { got.Add("disable"); }
        public void OnTriggerEnter(Collider c) { got.Add("enter"); }
        public void OnTriggerExit(Collider c) { got.Add("exit"); }
        public void OnCollisionEnter(Collision c) { got.Add("collide"); }
        public void OnTriggerStay(Collider c) { got.Add("stay"); }
    }

    static Transform Node(string name, Transform parent)
    {
        Transform t = new GameObject(name).transform;
        t.parent = parent;
        return t;
    }

    [Fact]
    public void NodeTravelerWalksPreOrderAndFindsTheFirstName()
    {
        // The tree is root → a → (x, b), plus a second x directly under root. Pre-order reaches
        // a's x first.
        Transform root = Node("root", null), a = Node("a", root), ax = Node("x", a), b = Node("b", a);
        Node("x", root);
        Assert.Equal((ax, b, root), (IzNodeTraveler.FindFirstNodeByName(root, "x"), IzNodeTraveler.FindFirstNodeByName(root, "b"), IzNodeTraveler.FindFirstNodeByName(root, "root")));
        Assert.Null(IzNodeTraveler.FindFirstNodeByName(root, "none"));
        Assert.Null(IzNodeTraveler.FindFirstNodeByName(null, "x"));
        List<string> seen = new List<string>();
        // TravelNodeFirstStop visits root and then a, and stops with false once the callback
        // returns false.
        Assert.False(IzNodeTraveler.TravelNodeFirstStop(root, t => { seen.Add(t.name); return t.name != "a"; }));
        // TravelNodeStep treats false as "skip this node's children". After a it skips a's x and
        // b, goes on to root's own x, and ends true.
        Assert.True(IzNodeTraveler.TravelNodeStep(root, t => { seen.Add(t.name); return t.name != "a"; }));
        Assert.Equal("root a root a x", string.Join(" ", seen));
    }

    [Fact]
    public void FloatCurvesComeFromTheFirstInstanceAndAreBuiltOnFirstLookup()
    {
        // Cleared so that the next instance made becomes the singleton.
        IzFloatPrecastCurve.ms_kSig = null;
        IzFloatPrecastCurve f = Make<IzFloatPrecastCurve>("curves");
        // A second instance only logs an error and does not replace the first.
        Make<IzFloatPrecastCurve>("again");
        Assert.Same(f, IzFloatPrecastCurve.ms_kSig);
        Assert.Contains(Host.Log, x => x.StartsWith("ERROR: This is a singlon"));
        f._HeightCurve1 = AnimationCurve.Linear(0, 0, 1, 1);
        f._FloatPoint1 = new Vector2(2, 3);
        IzFloatPrecastCurve.FLOAT_CURVE_INFO info = f.GetCurve(1);
        Assert.Equal((f._HeightCurve1, new Vector2(2, 3)), (info._HeightCurve, info._FloatPoint));
        f._FloatPoint1 = Vector2.zero;
        // The first GetCurve(1) reads _HeightCurve1 and _FloatPoint1 and keeps the result, so
        // later field changes go unseen.
        Assert.Equal(new Vector2(2, 3), f.GetCurve(1)._FloatPoint);
        Assert.Null(f.GetCurve(3));
        // An extension index with no curve behind it gives null rather than throwing.
        Assert.Null(f.GetExtCurve(0));
        f._ExtCurves = new[] { new AnimationCurve() };
        Assert.Same(f._ExtCurves[0], f.GetExtCurve(0));
        Assert.Null(f.GetExtCurve(1));
        IzFloatPrecastCurve.ms_kSig = null;
    }

    [Fact]
    public void PropsProxyGivesComponentsByName()
    {
        PropsProxy p = Make<PropsProxy>("ui");
        Light lamp = Make<Light>("lamp");
        Texture2D tex = new Texture2D(1, 1);
        Assert.Null(p.GetObject("lamp"));
        // "lamp" appears twice and the first entry wins, as GetGameObjects shows below.
        p.propNames = new List<string> { "lamp", "tex", "lamp" };
        p.propValues = new List<Object> { lamp.gameObject, tex, p.gameObject };
        Assert.Same(lamp, p.Get<Light>("lamp"));
        // A value that is not a GameObject, or a name not in the list, gives null. So does asking
        // for a component the object lacks.
        Assert.Equal(new Light[] { null, null }, new[] { p.Get<Light>("tex"), p.Get<Light>("none") });
        Assert.Null(p.Get<Camera>("lamp"));
        Assert.Equal(new Object[] { lamp.gameObject, null }, p.GetGameObjects("lamp", "tex"));
        Assert.Equal(new[] { lamp, null }, p.GetAll<Light>("lamp", "none"));
        Assert.Equal(new Object[] { tex, null }, p.GetObjects("tex", "none"));
    }

    [Fact]
    public void HelpersSetPositionsSpeedListsAndSingletons()
    {
        Transform parent = Node("parent", null), t = Node("t", parent);
        parent.position = new Vector3(1, 1, 1);
        // These set world coordinates: with the parent at (1, 1, 1), the local position becomes
        // (4, 5, 6).
        t.SetPositionX(5);
        t.SetPositionY(6);
        t.SetPositionZ(7);
        Assert.Equal((new Vector3(4, 5, 6), 5f, 6f, 7f), (t.localPosition, t.GetPositionX(), t.GetPositionY(), t.GetPositionZ()));
        Animation anim = t.gameObject.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = "run" };
        anim.SetSpeed(2);
        Assert.Equal(2f, anim["run"].speed);

        List<List<int>> lists = null;
        // On null, InitList makes a list of 2 separate inner lists.
        ArrayUtils.InitList(ref lists, 2);
        Assert.Equal(2, lists.Count);
        Assert.NotSame(lists[0], lists[1]);
        List<int> nums = new List<int> { 5, 6, 7 };
        // On an existing list it pads with defaults or cuts from the end, keeping the first items.
        ArrayUtils.InitList(ref nums, 4);
        Assert.Equal(new[] { 5, 6, 7, 0 }, nums);
        ArrayUtils.InitList(ref nums, 2);
        Assert.Equal(new[] { 5, 6 }, nums);

        Assert.False(Solo.Exists);
        // The plain singleton is created on first access to Instance.
        Assert.Same(Solo.Instance, Solo.Instance);
        Assert.True(Solo.Exists);

        SoloMB one = Make<SoloMB>("one"), two = Make<SoloMB>("two");
        // The first MonoBehaviour singleton stays as Instance. The second logs an
        // InvalidOperationException but is not destroyed.
        Assert.Same(one, SoloMB.Instance);
        Assert.Contains(Host.Log, x => x.Contains("InvalidOperationException: Cannot have two instances"));
        Host.Reset();
        Assert.True(one && two);
        Object.DestroyImmediate(two.gameObject);
        // Destroying the extra instance leaves the singleton in place, while destroying the first
        // clears it.
        Assert.True(SoloMB.Exists);
        Object.DestroyImmediate(one.gameObject);
        Assert.False(SoloMB.Exists);
        Assert.Null(SoloMB.Instance);
    }

    [Fact]
    public void CtrlTypeGivesTheActiveCtrlWhichHidesUntilActivated()
    {
        const string desc = "激活控制器";
        Assert.Equal(new[] { desc }, GameObjectCtrlType.GetDescs());
        // An unknown description maps to index 0, and an index out of range gives "".
        Assert.Equal((0, 0, desc, ""), (GameObjectCtrlType.GetIndexByDesc(desc), GameObjectCtrlType.GetIndexByDesc("?"), GameObjectCtrlType.GetDescByIndex(0), GameObjectCtrlType.GetDescByIndex(3)));
        Assert.Equal(typeof(GameObjectActiveCtrl), GameObjectCtrlType.GetTypeByValue(9));
        GameObject go = new GameObject("panel");
        IGameObjectCtrl c = (IGameObjectCtrl)go.AddComponent(GameObjectCtrlType.GetTypeByValue(GameObjectCtrlType.GetIndexByDesc(desc)));
        // The active control hides its object as soon as it is added, until OnActivate(true).
        Assert.Equal((false, false), (go.activeSelf, c.IsActivate()));
        c.OnActivate(true);
        Assert.Equal((true, true), (go.activeSelf, c.IsActivate()));
        IGameObjectCtrl b = go.AddComponent<GameObjectBaseCtrl>();
        b.OnActivate(false);
        // The base control leaves the object active but reports itself not activated.
        Assert.Equal((true, false), (go.activeSelf, b.IsActivate()));
        c.Destory();
        // Destory removes the component at the next frame step.
        Host.Step();
        Assert.Null(go.GetComponent<GameObjectActiveCtrl>());
    }

    [Fact]
    public void ForwardersPassAnimationAndEngineMessagesToTheirOwner()
    {
        Owner o = new Owner();
        // ForCatchAniEvent is looked up by name in the Game assembly, and its owner field is set
        // through reflection.
        System.Type[] types = { typeof(ForBufferAniCallback), System.Type.GetType("ForCatchAniEvent, Game"), typeof(FbForChainSkillAniHooker), typeof(IzCommonEffectEvent), typeof(IzCommonEffectScaleRecorder), typeof(IzOnCollideListener) };
        GameObject bare = new GameObject("bare"), go = new GameObject("fx");
        // Each forwarder goes on both objects. "bare" has no owner and must neither log errors nor
        // reach Owner, so each entry in got can come only from "fx".
        foreach (GameObject g in new[] { bare, go })
            foreach (System.Type t in types)
                g.AddComponent(t);
        go.GetComponent<ForBufferAniCallback>()._Ower = o;
        Component cat = go.GetComponent(types[1]);
        types[1].GetField("m_kCU").SetValue(cat, o);
        FbForChainSkillAniHooker chain = go.GetComponent<FbForChainSkillAniHooker>();
        chain.m_iIndex = 3;
        chain.m_kCS = o;
        go.GetComponent<IzCommonEffectEvent>().m_kEffect = o;
        go.GetComponent<IzCommonEffectScaleRecorder>().m_kEffect = o;
        go.GetComponent<IzOnCollideListener>().SetHitResponder(o);
        Collider other = Make<BoxCollider>("other");
        foreach (GameObject g in new[] { bare, go })
        {
            g.SendMessage("OnEnd", "a");
            g.SendMessage("OnHit", "h");
            g.SendMessage("OnTriggerEnter", other);
            g.SendMessage("OnTriggerExit", other);
            g.SendMessage("OnTriggerStay", other);
            g.SendMessage("OnCollisionEnter", new Collision());
            // Deactivating sends OnDisable, which records "disable".
            g.SetActive(false);
        }
        Assert.Equal(new[] { "ani a True", "catch a", "chain a 3", "end a", "hit h", "enter", "exit", "stay", "collide", "disable" }, o.got);
        Assert.DoesNotContain(Host.Log, x => x.StartsWith("ERROR"));
    }

    [Fact]
    public void DelayHidesTheObjectThenShowsItAfterDelayTime()
    {
        Delay d = Make<Delay>("tip");
        d.delayTime = 1;
        Host.Step(0.25f);
        Assert.False(d.gameObject.activeSelf);
        Host.Steps(3, 0.25f);
        Assert.False(d.gameObject.activeSelf);
        // After four quarter-second steps the object is still hidden. After six it shows, and
        // further steps keep it shown.
        Host.Steps(2, 0.25f);
        Assert.True(d.gameObject.activeSelf);
        Host.Steps(5, 0.25f);
        Assert.True(d.gameObject.activeSelf);
    }
}
