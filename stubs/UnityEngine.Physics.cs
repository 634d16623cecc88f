// Stand-in for Unity 4's physics (UnityEngine): colliders, trigger and collision messages, overlap and raycast
// queries, and OnBecameVisible. No dynamics.
//
// The game is 2D, so every test here is in the x,y plane and z is ignored: a collider reaches without end along z.
// World shapes, from the collider's transform:
// - SphereCollider: a circle at transform.TransformPoint(center), radius * the largest |lossyScale| axis.
// - BoxCollider: its three half-size axes (size * lossyScale / 2 along the box's own x, y, z, turned by
//   transform.rotation) are laid flat on x,y, and the box is centre + s0*a0 + s1*a1 + s2*a2 with each s in [-1, 1].
//   For a box turned about z only (the game's case) that is the box's rectangle exactly (its z axis lies flat to
//   nothing); for any other turn it is the box's flat shadow.
// Pairs: two colliders on one GameObject never pair; a parent's and a child's colliders do, as Unity reports them for
// colliders without a Rigidbody. Unity sends messages only when one side has a Rigidbody; no script here uses one,
// so every pair counts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Transform transform;
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		/// <summary>A pair of colliders that overlapped at the last step.</summary>
		sealed class Contact
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 point;
			public int stamp;
		}

		// pairs are looked up by reference, either way round (Object's == makes every destroyed object equal)
		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) p, (Collider, Collider) q)
			{
				return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)
					|| ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
			}
			public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
		}

		static readonly Dictionary<(Collider, Collider), Contact> contacts = new Dictionary<(Collider, Collider), Contact>(new PairComparer());
		static readonly List<Contact> order = new List<Contact>(), entered = new List<Contact>(), left = new List<Contact>();
		static readonly List<Shape> stepShapes = new List<Shape>(), queryShapes = new List<Shape>();
		static readonly Shape probe = new Shape();
		static float[] xs = new float[0], ys = new float[0], reach = new float[0];
		static int stamp;

		/// <summary>
		/// Each frame after Update: pairs that began to overlap get OnTriggerEnter (either is a trigger) or OnCollisionEnter
		/// on both objects; trigger pairs that ended (apart, a collider disabled, its object inactive) get OnTriggerExit on
		/// each side still active. None when one side is destroyed: Unity sends none then, the scripts count their own dead
		/// out (SawEnemy, Ufo, HeaterEnemy), and SawVision/Saw would fail on a dead SawEnemy. Then OnBecameVisible.
		/// </summary>
		internal static void Step()
		{
			int n = Gather(stepShapes, ~0);
			stamp++;
			entered.Clear();
			left.Clear();
			// centres and reach side by side, for a quick first look at every pair
			if (xs.Length < n)
			{
				xs = new float[n * 2];
				ys = new float[n * 2];
				reach = new float[n * 2];
			}
			for (int i = 0; i < n; i++)
			{
				xs[i] = stepShapes[i].x;
				ys[i] = stepShapes[i].y;
				reach[i] = stepShapes[i].bound;
			}
			for (int i = 0; i < n; i++)
			{
				Shape a = stepShapes[i];
				float x = xs[i], y = ys[i], r = reach[i];
				for (int j = i + 1; j < n; j++)
				{
					float dx = xs[j] - x, dy = ys[j] - y, rr = r + reach[j];
					if (dx * dx + dy * dy > rr * rr) continue;
					Shape b = stepShapes[j];
					if (ReferenceEquals(a.collider.go, b.collider.go) || !Overlap(a, b)) continue;
					Contact c;
					if (contacts.TryGetValue((a.collider, b.collider), out c))
					{
						c.stamp = stamp;
						continue;
					}
					c = new Contact { a = a.collider, b = b.collider, trigger = a.collider.isTrigger || b.collider.isTrigger, stamp = stamp };
					if (!c.trigger) c.point = Touch(a, b);
					contacts.Add((c.a, c.b), c);
					order.Add(c);
					entered.Add(c);
				}
			}
			int kept = 0;
			for (int i = 0; i < order.Count; i++)
			{
				Contact c = order[i];
				if (c.stamp == stamp) order[kept++] = c;
				else
				{
					contacts.Remove((c.a, c.b));
					if (c.trigger) left.Add(c);
				}
			}
			order.RemoveRange(kept, order.Count - kept);

			foreach (Contact c in left)
			{
				Exit(c.a, c.b);
				Exit(c.b, c.a);
			}
			foreach (Contact c in entered)
			{
				if (c.trigger)
				{
					Send(c.a.go, "OnTriggerEnter", c.b);
					Send(c.b.go, "OnTriggerEnter", c.a);
				}
				else
				{
					Send(c.a.go, "OnCollisionEnter", Hit(c.b, c.point));
					Send(c.b.go, "OnCollisionEnter", Hit(c.a, c.point));
				}
			}
			Visibility();
		}

		static void Send(GameObject go, string message, object value) { go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver); }

		static void Exit(Collider receiver, Collider other)
		{
			if (other == null || other.go == null) return;
			Send(receiver.go, "OnTriggerExit", other);
		}

		static Collision Hit(Collider other, Vector3 point)
		{
			return new Collision { transform = other.transform, gameObject = other.go, contacts = new[] { new ContactPoint { point = point } } };
		}

		/// <summary>
		/// Once per Renderer: an active object whose position lies inside Camera.main's orthographic view (the camera's
		/// x,y +- orthographicSize * Screen.width / Screen.height across, +- orthographicSize up; the camera's turn ignored).
		/// </summary>
		static void Visibility()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Vector3 eye = cam.transform.position;
			float high = cam.orthographicSize, wide = high * Screen.width / Screen.height;
			List<GameObject> objects = Engine.objects;
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject go = objects[i];
				if (!go.activeInHierarchy) continue;
				for (int k = 0; k < go.components.Count; k++)
				{
					Renderer r = go.components[k] as Renderer;
					if (r == null || r.seen || !r.enabled || r.destroyed) continue;
					Vector3 p = go.transform.position;
					if (Math.Abs(p.x - eye.x) > wide || Math.Abs(p.y - eye.y) > high) continue;
					r.seen = true;
					Send(go, "OnBecameVisible", null);
				}
			}
		}

		/// <summary>A ray in x,y (the direction's x,y of its unit vector, so distance is measured as Unity does); the
		/// nearest collider hit, triggers too (Unity 4's default); a collider the ray starts inside is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			int n = Gather(queryShapes, layerMask);
			Collider nearest = null;
			float best = distance;
			for (int i = 0; i < n; i++)
			{
				float t;
				if (Cast(queryShapes[i], origin.x, origin.y, d.x, d.y, out t) && t <= best && (nearest == null || t < best))
				{
					best = t;
					nearest = queryShapes[i].collider;
				}
			}
			if (nearest == null) return false;
			hitInfo.transform = nearest.transform;
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			probe.Circle(null, position, radius);
			int n = Gather(queryShapes, layerMask);
			List<Collider> found = new List<Collider>();
			for (int i = 0; i < n; i++)
				if (Overlap(probe, queryShapes[i])) found.Add(queryShapes[i].collider);
			return found.ToArray();
		}

		// the enabled sphere and box colliders of active scene objects on the mask's layers, as world shapes
		static int Gather(List<Shape> shapes, int layerMask)
		{
			int n = 0;
			List<GameObject> objects = Engine.objects;
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject go = objects[i];
				if ((layerMask & 1 << go.layer) == 0 || !go.activeInHierarchy) continue;
				for (int k = 0; k < go.components.Count; k++)
				{
					Collider c = go.components[k] as Collider;
					if (c == null || !c.enabled || c.destroyed) continue;
					if (n == shapes.Count) shapes.Add(new Shape());
					if (shapes[n].Fill(c)) n++;
				}
			}
			return n;
		}

		static bool Overlap(Shape a, Shape b)
		{
			float dx = b.x - a.x, dy = b.y - a.y, reach = a.bound + b.bound;
			if (dx * dx + dy * dy > reach * reach) return false;
			if (!a.box && !b.box) return true;
			if (Apart(a, b, dx, dy) || Apart(b, a, dx, dy)) return false;
			if (a.box && b.box) return true;
			// a circle and a box: the directions from the circle's centre to the box's corners count too
			Shape circle = a.box ? b : a, box = a.box ? a : b;
			for (int m = 0; m < 1 << box.axes; m++)
			{
				float cx = box.x, cy = box.y;
				for (int j = 0; j < box.axes; j++)
				{
					float s = (m >> j & 1) == 0 ? 1f : -1f;
					cx += s * box.ax[j];
					cy += s * box.ay[j];
				}
				float nx = cx - circle.x, ny = cy - circle.y, l = (float)Math.Sqrt(nx * nx + ny * ny);
				if (l < 1e-6f) continue;
				nx /= l;
				ny /= l;
				if (Math.Abs(nx * (box.x - circle.x) + ny * (box.y - circle.y)) > box.Reach(nx, ny) + circle.radius) return false;
			}
			return true;
		}

		// is one of s's own directions one along which s and o lie apart? (d = o's centre - s's centre or the reverse)
		static bool Apart(Shape s, Shape o, float dx, float dy)
		{
			for (int k = 0; k < s.dirs; k++)
				if (Math.Abs(s.nx[k] * dx + s.ny[k] * dy) > s.half[k] + o.Reach(s.nx[k], s.ny[k])) return true;
			return false;
		}

		// one contact point between two overlapping shapes: mid-overlap on the line of two circles' centres, else the
		// box's point nearest the other's centre (two boxes: midway between each one's point nearest the other)
		static Vector3 Touch(Shape a, Shape b)
		{
			float x, y;
			if (!a.box && !b.box)
			{
				float dx = b.x - a.x, dy = b.y - a.y, d = (float)Math.Sqrt(dx * dx + dy * dy);
				if (d < 1e-6f) { dx = 1; dy = 0; } else { dx /= d; dy /= d; }
				float along = a.radius - (a.radius + b.radius - d) / 2;
				x = a.x + dx * along;
				y = a.y + dy * along;
			}
			else if (!a.box) b.Nearest(a.x, a.y, out x, out y);
			else if (!b.box) a.Nearest(b.x, b.y, out x, out y);
			else
			{
				float x1, y1, x2, y2;
				a.Nearest(b.x, b.y, out x1, out y1);
				b.Nearest(a.x, a.y, out x2, out y2);
				x = (x1 + x2) / 2;
				y = (y1 + y2) / 2;
			}
			return new Vector3(x, y, (a.z + b.z) / 2);
		}

		// where along the ray (o + t*d, t >= 0) it first meets s, from outside s
		static bool Cast(Shape s, float ox, float oy, float dx, float dy, out float t)
		{
			t = 0;
			if (!s.box)
			{
				float fx = ox - s.x, fy = oy - s.y;
				float a = dx * dx + dy * dy, b = fx * dx + fy * dy, c = fx * fx + fy * fy - s.radius * s.radius;
				if (c <= 0 || a < 1e-12f) return false;
				float disc = b * b - a * c;
				if (disc < 0) return false;
				t = (-b - (float)Math.Sqrt(disc)) / a;
				return t >= 0;
			}
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			bool inside = true;
			for (int k = 0; k < s.dirs; k++)
			{
				float at = s.nx[k] * (ox - s.x) + s.ny[k] * (oy - s.y), v = s.nx[k] * dx + s.ny[k] * dy, h = s.half[k];
				if (Math.Abs(at) > h) inside = false;
				if (Math.Abs(v) < 1e-9f)
				{
					if (Math.Abs(at) > h) return false;
					continue;
				}
				float t1 = (-h - at) / v, t2 = (h - at) / v;
				enter = Math.Max(enter, Math.Min(t1, t2));
				leave = Math.Min(leave, Math.Max(t1, t2));
				if (enter > leave) return false;
			}
			if (inside || enter < 0) return false;
			t = enter;
			return true;
		}

		/// <summary>A collider's world shape on the x,y plane (see the top of the file); reused from frame to frame.</summary>
		sealed class Shape
		{
			public Collider collider;
			public bool box;
			public float x, y, z, radius, bound;
			// box: its flat half-size axes, and the directions that bound it (x, y, each axis and its normal) with the
			// box's reach along each: the box is where every direction's |n . (p - centre)| <= reach
			public int axes, dirs;
			public readonly float[] ax = new float[3], ay = new float[3];
			public readonly float[] nx = new float[8], ny = new float[8], half = new float[8];

			public void Circle(Collider c, Vector3 p, float r)
			{
				collider = c;
				box = false;
				x = p.x;
				y = p.y;
				z = p.z;
				radius = bound = r;
				dirs = 0;
			}

			public bool Fill(Collider c)
			{
				Transform t = c.transform;
				Vector3 scale = t.lossyScale;
				SphereCollider sphere = c as SphereCollider;
				if (sphere != null)
				{
					Circle(c, t.TransformPoint(sphere.center), sphere.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z))));
					return true;
				}
				BoxCollider b = c as BoxCollider;
				if (b == null) return false;
				collider = c;
				box = true;
				Vector3 p = t.TransformPoint(b.center);
				x = p.x;
				y = p.y;
				z = p.z;
				Quaternion r = t.rotation;
				axes = dirs = 0;
				Axis(r * new Vector3(b.size.x * scale.x * 0.5f, 0, 0));
				Axis(r * new Vector3(0, b.size.y * scale.y * 0.5f, 0));
				Axis(r * new Vector3(0, 0, b.size.z * scale.z * 0.5f));
				Direction(1, 0);
				Direction(0, 1);
				bound = 0;
				for (int j = 0; j < axes; j++)
				{
					float l = (float)Math.Sqrt(ax[j] * ax[j] + ay[j] * ay[j]);
					bound += l;
					Direction(ax[j] / l, ay[j] / l);
					Direction(-ay[j] / l, ax[j] / l);
				}
				return true;
			}

			void Axis(Vector3 a)
			{
				if (a.x * a.x + a.y * a.y < 1e-12f) return;
				ax[axes] = a.x;
				ay[axes] = a.y;
				axes++;
			}

			void Direction(float dx, float dy)
			{
				nx[dirs] = dx;
				ny[dirs] = dy;
				half[dirs] = Reach(dx, dy);
				dirs++;
			}

			// how far the shape reaches from its centre along the unit direction (dx, dy)
			public float Reach(float dx, float dy)
			{
				if (!box) return radius;
				float r = 0;
				for (int j = 0; j < axes; j++) r += Math.Abs(dx * ax[j] + dy * ay[j]);
				return r;
			}

			// the box's point nearest (px, py): the point's share of each half-size axis, held to [-1, 1] (exact when
			// the axes are at right angles, as for a box turned about z)
			public void Nearest(float px, float py, out float rx, out float ry)
			{
				float dx = px - x, dy = py - y;
				rx = x;
				ry = y;
				for (int j = 0; j < axes; j++)
				{
					float k = Mathf.Clamp((dx * ax[j] + dy * ay[j]) / (ax[j] * ax[j] + ay[j] * ay[j]), -1f, 1f);
					rx += k * ax[j];
					ry += k * ay[j];
				}
			}
		}
	}
}
