/*
 * Stand-in for Transform and RectTransform. Local position, rotation and scale are stored; the
 * world values are computed through the parents (world = parent.rotation * (parent.scale * local)
 * + parent.position, up the chain). Every transform is a RectTransform here; its layout values
 * are plain stored values and anchoredPosition is the local x/y.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component, IEnumerable {

		internal Vector3 lp = Vector3.zero;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition {
			get { return lp; }
			set { lp = value; }
		}

		public Quaternion localRotation {
			get { return lr; }
			set { lr = value; }
		}

		public Vector3 localScale {
			get { return ls; }
			set { ls = value; }
		}

		public Vector3 position {
			get { return (object)par == null ? lp : par.ToWorld(lp); }
			set { lp = (object)par == null ? value : par.FromWorld(value); }
		}

		public Quaternion rotation {
			get { return (object)par == null ? lr : par.rotation * lr; }
			set { lr = (object)par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		/// <summary>
		/// Read-only in this stub, whereas Unity's Transform.eulerAngles also has a setter that
		/// sets the world rotation.
		/// </summary>
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
		}

		public Vector3 localEulerAngles {
			get { return lr.eulerAngles; }
			set { lr = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Internal in this stub, whereas Unity exposes lossyScale as a public read-only property.
		/// </summary>
		internal Vector3 lossyScale {
			get { return (object)par == null ? ls : Vector3.Scale(par.lossyScale, ls); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		// the setter turns the up axis onto value the shortest way
		public Vector3 up {
			get { return rotation * Vector3.up; }
			set {
				Vector3 b = value.normalized;
				float w = 1f + b.y;
				if (w < 1e-6f) {
					rotation = new Quaternion(1f, 0f, 0f, 0f);
					return;
				}
				float m = (float)Math.Sqrt(b.z * b.z + b.x * b.x + w * w);
				rotation = new Quaternion(b.z / m, 0f, -b.x / m, w / m);
			}
		}

		internal Vector3 ToWorld(Vector3 p) {
			for (Transform t = this; (object)t != null; t = t.par) {
				p = t.lr * Vector3.Scale(t.ls, p) + t.lp;
			}
			return p;
		}

		internal Vector3 FromWorld(Vector3 p) {
			if ((object)par != null) p = par.FromWorld(p);
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
		}

		static float Div(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		public Transform parent {
			get { return par; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) {
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays) {
			if (!p) p = null;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if ((object)par != null) par.kids.Remove(this);
			par = p;
			if ((object)p != null) p.kids.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Player.Refresh(go);
		}

		public int childCount {
			get { return kids.Count; }
		}

		public Transform GetChild(int index) {
			return kids[index];
		}

		// a child by name or "a/b" path, inactive ones too
		public Transform Find(string path) {
			return Find(path.Split('/'), 0);
		}

		Transform Find(string[] parts, int i) {
			if (i == parts.Length) return this;
			foreach (Transform k in kids) {
				if (k.go.name != parts[i]) continue;
				Transform hit = k.Find(parts, i + 1);
				if ((object)hit != null) return hit;
			}
			return null;
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		// about the local axes, as Unity's default
		public void Rotate(Vector3 eulers) {
			lr = lr * Quaternion.Euler(eulers);
		}

		// over a copy of the children, so the loop may reparent or destroy them
		public IEnumerator GetEnumerator() {
			return kids.ToArray().GetEnumerator();
		}
	}

	public class RectTransform : Transform {

		/// <summary>
		/// These layout values are separate fields in this stub. In Unity they are properties tied
		/// together, so sizeDelta equals offsetMax minus offsetMin and setting one moves the
		/// others.
		/// </summary>
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin = Vector2.zero;
		public Vector2 offsetMax = Vector2.zero;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition {
			get { return new Vector2(lp.x, lp.y); }
			set { lp = new Vector3(value.x, value.y, lp.z); }
		}

		public Vector3 anchoredPosition3D {
			get { return lp; }
			set { lp = value; }
		}

		internal void CopyFrom(RectTransform s) {
			lp = s.lp; lr = s.lr; ls = s.ls;
			anchorMin = s.anchorMin; anchorMax = s.anchorMax;
			offsetMin = s.offsetMin; offsetMax = s.offsetMax;
			pivot = s.pivot; sizeDelta = s.sizeDelta;
		}
	}
}
