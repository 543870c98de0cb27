// Stand-in for the LeanTween tweening plug-in (not the real library): a small tween engine run by a
// hidden runner object on the engine stand-in's frame loop. Only the calls the game makes; linear easing.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear
}

public static class LeanTween
{
    private static Runner runner;
    private static int lastId;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time, null,
            v => callOnUpdate(v.x));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, from, to, time, null, callOnUpdate);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time, null, null);
    }

    // World position; the start is read when the tween starts.
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, Vector3.zero, to, time, () => t.position, v => t.position = v);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, Vector3.zero, new Vector3(to, 0f, 0f), time,
            () => new Vector3(t.localPosition.y, 0f, 0f),
            v =>
            {
                Vector3 p = t.localPosition;
                p.y = v.x;
                t.localPosition = p;
            });
    }

    // Local Euler angles, interpolated component by component.
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, Vector3.zero, to, time, () => t.localEulerAngles, v => t.localEulerAngles = v);
    }

    // Removes every tween of the object without calling onComplete.
    public static void cancel(GameObject gameObject)
    {
        if (runner == null)
        {
            return;
        }
        foreach (LTDescr d in runner.tweens)
        {
            if (d.gameObject == gameObject)
            {
                d.removed = true;
            }
        }
        runner.tweens.RemoveAll(d => d.removed);
    }

    public static void cancel(GameObject gameObject, int id)
    {
        if (runner == null)
        {
            return;
        }
        foreach (LTDescr d in runner.tweens)
        {
            if (d.id == id && d.gameObject == gameObject)
            {
                d.removed = true;
            }
        }
        runner.tweens.RemoveAll(d => d.removed);
    }

    private static LTDescr Add(GameObject gameObject, Vector3 from, Vector3 to, float time,
        Func<Vector3> readFrom, Action<Vector3> apply)
    {
        if (runner == null)
        {
            // (Re)created lazily; a new runner starts with no tweens.
            GameObject host = new GameObject("LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(host);
            runner = host.AddComponent<Runner>();
        }
        LTDescr d = new LTDescr(++lastId, gameObject, from, to, time, readFrom, apply);
        // There is no cap on concurrent tweens and no init call, unlike LeanTween, which sets
        // aside a fixed number of tween slots (raised through LeanTween.init) and reports an error
        // once they run out.
        runner.tweens.Add(d);
        return d;
    }

    private class Runner : MonoBehaviour
    {
        internal readonly List<LTDescr> tweens = new List<LTDescr>();

        private void Update()
        {
            float dt = Time.deltaTime;
            // Work on a copy: callbacks may start or cancel tweens.
            foreach (LTDescr d in tweens.ToArray())
            {
                if (d.removed)
                {
                    continue;
                }
                if (d.gameObject == null)
                {
                    Remove(d);
                    continue;
                }
                if (d.Advance(dt))
                {
                    Remove(d);
                    d.Complete();
                }
            }
        }

        private void Remove(LTDescr d)
        {
            d.removed = true;
            tweens.Remove(d);
        }
    }
}

public class LTDescr
{
    public int id { get; private set; }

    internal readonly GameObject gameObject;
    internal bool removed;

    private Vector3 from;
    private readonly Vector3 to;
    private readonly float time;
    private readonly Func<Vector3> readFrom;
    private readonly Action<Vector3> apply;
    private float passed;
    private bool started;
    private Action onComplete;
    private Action<object> onCompleteObject;
    private object onCompleteParam;
    private Action<float, object> onUpdate;
    private object onUpdateParam;

    internal LTDescr(int id, GameObject gameObject, Vector3 from, Vector3 to, float time,
        Func<Vector3> readFrom, Action<Vector3> apply)
    {
        this.id = id;
        this.gameObject = gameObject;
        this.from = from;
        this.to = to;
        this.time = time;
        this.readFrom = readFrom;
        this.apply = apply;
    }

    // Linear is the only type (and the default), so there is nothing to change.
    public LTDescr setEase(LeanTweenType easeType)
    {
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        onCompleteObject = onComplete;
        return this;
    }

    public LTDescr setOnCompleteParam(object onCompleteParam)
    {
        this.onCompleteParam = onCompleteParam;
        return this;
    }

    // Called each update with the current (first component of the) value.
    public LTDescr setOnUpdate(Action<float, object> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnUpdateParam(object onUpdateParam)
    {
        this.onUpdateParam = onUpdateParam;
        return this;
    }

    // Moves the tween on by dt seconds; true once it has reached its end value.
    internal bool Advance(float dt)
    {
        passed += dt;
        if (!started)
        {
            started = true;
            if (readFrom != null)
            {
                from = readFrom();
            }
        }
        bool done = time <= 0f || passed >= time;
        Vector3 value = done ? to : from + (to - from) * (passed / time);
        if (apply != null)
        {
            apply(value);
        }
        if (onUpdate != null)
        {
            onUpdate(value.x, onUpdateParam);
        }
        return done;
    }

    internal void Complete()
    {
        if (onComplete != null)
        {
            onComplete();
        }
        if (onCompleteObject != null)
        {
            onCompleteObject(onCompleteParam);
        }
    }
}
