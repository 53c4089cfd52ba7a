// Stand-in for the Unity engine's math types. A Quaternion here holds Euler angles in degrees,
// which is all the game reads back from a rotation.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float _x, float _y ) { x = _x; y = _y; }

		public static implicit operator Vector3( Vector2 _v ) { return new Vector3( _v.x, _v.y, 0.0f ); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float _x, float _y, float _z ) { x = _x; y = _y; z = _z; }
		public Vector3( float _x, float _y ) { x = _x; y = _y; z = 0.0f; }

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public static Vector3 back { get { return new Vector3( 0, 0, -1 ); } }
		public static Vector3 left { get { return new Vector3( -1, 0, 0 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }

		public static Vector3 operator +( Vector3 _a, Vector3 _b ) { return new Vector3( _a.x + _b.x, _a.y + _b.y, _a.z + _b.z ); }
		public static Vector3 operator -( Vector3 _a, Vector3 _b ) { return new Vector3( _a.x - _b.x, _a.y - _b.y, _a.z - _b.z ); }
		public static Vector3 operator *( Vector3 _a, float _d ) { return new Vector3( _a.x * _d, _a.y * _d, _a.z * _d ); }

	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4( float _x, float _y, float _z, float _w ) { x = _x; y = _y; z = _z; w = _w; }
	}

	public struct Quaternion
	{
		private Vector3 euler_;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler( float _x, float _y, float _z )
		{
			Quaternion result = new Quaternion();
			result.euler_ = new Vector3( Wrap_( _x ), Wrap_( _y ), Wrap_( _z ) );
			return result;
		}

		public static Quaternion Euler( Vector3 _euler ) { return Euler( _euler.x, _euler.y, _euler.z ); }

		public Vector3 eulerAngles { get { return euler_; } }

		/// <summary>
		/// Unity composes the two rotations, while this stub adds their Euler angles axis by axis
		/// and wraps each sum into the range 0 to 360, which gives the same result only when both
		/// rotations turn about one shared axis.
		/// </summary>
		public static Quaternion operator *( Quaternion _a, Quaternion _b ) { return Euler( _a.euler_ + _b.euler_ ); }

		private static float Wrap_( float _degrees )
		{
			float wrapped = _degrees % 360.0f;
			return 0.0f > wrapped ? wrapped + 360.0f : wrapped;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float _r, float _g, float _b ) { r = _r; g = _g; b = _b; a = 1.0f; }

		public static Color white { get { return new Color( 1, 1, 1 ); } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Sin( float _f ) { return (float)Math.Sin( _f ); }
		public static float Cos( float _f ) { return (float)Math.Cos( _f ); }
		public static float Clamp01( float _value ) { return Math.Max( 0.0f, Math.Min( 1.0f, _value ) ); }
	}
}
