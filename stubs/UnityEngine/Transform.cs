// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local/world position, scale, angles, size).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();
        Vector3 pos, euler, scale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return pos; } set { pos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 localEulerAngles { get { return Norm(euler); } set { euler = value; } }

        public Vector3 position
        {
            // World position is the local offsets summed up the parent chain, leaving out parent
            // rotation and scale, which Unity applies.
            get { return par == null ? pos : par.position + pos; }
            set { pos = par == null ? value : value - par.position; }
        }

        public Vector3 eulerAngles
        {
            get { return Norm(par == null ? euler : par.eulerAngles + euler); }
            set { euler = par == null ? value : value - par.eulerAngles; }
        }

        public Transform parent
        {
            get { return par; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return kids.Count; } }

        public Transform GetChild(int index)
        {
            return kids[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.kids.Find(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            return par != null ? par.kids.IndexOf(this) : Engine.Roots().IndexOf(go);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform t = p; t != null; t = t.par)
                if (t == this) return;
            Vector3 wp = position, we = eulerAngles;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
            }
            Engine.Sync(go);
        }

        public void Rotate(Vector3 eulers)
        {
            // Angles are added per axis, not composed as rotations as in Unity, so results differ
            // once two axes turn.
            euler = Norm(euler + eulers);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            euler = Norm(euler + axis * angle);
        }

        static Vector3 Norm(Vector3 v)
        {
            return new Vector3(Deg(v.x), Deg(v.y), Deg(v.z));
        }

        static float Deg(float a)
        {
            a %= 360f;
            if (a < 0f) a += 360f;
            // read through a rotation as Unity's is: within 1e-4 degree of a whole degree is that degree
            float whole = (float)System.Math.Round(a);
            if (System.Math.Abs(a - whole) < 1e-4f) a = whole;
            return a >= 360f ? 0f : a;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Rect rect
        {
            // The rect is sizeDelta centred on zero, which matches Unity only for a centre pivot
            // and anchors that meet.
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }

        internal RectTransform()
        {
        }
    }
}
