// Stand-in for the Unity engine's cameras and physics: an orthographic camera that turns a
// screen point into a ray along +z, and ray casts against box colliders (the nearest hit wins).
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray( Vector3 _origin, Vector3 _direction ) { origin = _origin; direction = _direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Half the screen height in world units.
		/// </summary>
		private float orthographicSize_ = 3.2f;

		/// <summary>
		/// The layers this camera sees, one bit per layer.
		/// </summary>
		public int cullingMask = -1;

		public Ray ScreenPointToRay( Vector3 _position )
		{
			float unitsPerPixel = 2.0f * orthographicSize_ / Screen.height;
			Vector3 offset = new Vector3( ( _position.x - Screen.width * 0.5f ) * unitsPerPixel, ( _position.y - Screen.height * 0.5f ) * unitsPerPixel, 0.0f );
			return new Ray( transform.position + offset, Vector3.forward );
		}

		public Vector3 WorldToScreenPoint( Vector3 _position )
		{
			float pixelsPerUnit = Screen.height / ( 2.0f * orthographicSize_ );
			Vector3 offset = _position - transform.position;
			return new Vector3( Screen.width * 0.5f + offset.x * pixelsPerUnit, Screen.height * 0.5f + offset.y * pixelsPerUnit, offset.z );
		}
	}

	public class Collider : Component
	{
		public bool isTrigger = false;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest box collider of an active object that the ray passes through.
		/// </summary>
		public static bool Raycast( Ray _ray, out RaycastHit _hitInfo )
		{
			_hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach( Object found in Object.FindObjectsOfType( typeof( BoxCollider ) ) )
			{
				BoxCollider box = (BoxCollider)found;
				Vector3 min = box.transform.position - box.size * 0.5f;
				Vector3 max = min + box.size;
				float enter;
				if( !Intersect_( _ray, min, max, out enter ) || enter >= nearest ) continue;
				nearest = enter;
				_hitInfo.collider = box;
			}
			return null != (object)_hitInfo.collider;
		}

		private static bool Intersect_( Ray _ray, Vector3 _min, Vector3 _max, out float _enter )
		{
			float[] origin = { _ray.origin.x, _ray.origin.y, _ray.origin.z };
			float[] direction = { _ray.direction.x, _ray.direction.y, _ray.direction.z };
			float[] low = { _min.x, _min.y, _min.z };
			float[] high = { _max.x, _max.y, _max.z };
			float near = 0.0f;
			float far = float.MaxValue;
			for( int i = 0; i < 3; ++i )
			{
				if( 0.0f == direction[i] )
				{
					if( origin[i] < low[i] || origin[i] > high[i] ) { _enter = 0.0f; return false; }
					continue;
				}
				float t1 = ( low[i] - origin[i] ) / direction[i];
				float t2 = ( high[i] - origin[i] ) / direction[i];
				near = Math.Max( near, Math.Min( t1, t2 ) );
				far = Math.Min( far, Math.Max( t1, t2 ) );
			}
			_enter = near;
			return near <= far;
		}
	}

	public struct LayerMask
	{
		private static readonly string[] builtinNames_ = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static string LayerToName( int _layer )
		{
			return 0 <= _layer && _layer < builtinNames_.Length ? builtinNames_[ _layer ] : string.Empty;
		}
	}
}
