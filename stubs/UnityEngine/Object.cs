// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object
// (name, Destroy, DontDestroyOnLoad, and Unity's rule that a destroyed object equals null).
namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objName; }
			set { objName = value ?? ""; }
		}

		/// <summary>Destroys at once: a GameObject with its children and components, a component, or an asset.</summary>
		public static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if ((object)go != null)
				go.DestroyTree();
			else if ((object)c != null)
				c.DestroyComponent();
			else
				obj.destroyed = true;
		}

		/// <summary>Marks the root of the object's tree so that level loads keep it.</summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			if ((object)obj == null)
				return;
			GameObject go = obj as GameObject;
			if ((object)go == null && obj is Component)
				go = ((Component)obj).gameObject;
			if ((object)go == null)
				return;
			while ((object)go.parent != null)
				go = go.parent;
			go.keepOnLoad = true;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return base.Equals(o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}
}
