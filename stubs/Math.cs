// Stand-in for the Unity engine's math types, written from what the scripts in src/ call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static implicit operator Vector3(Vector2 _v)
        {
            return new Vector3(_v.x, _v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        public static Vector3 operator -(Vector3 _a) => new Vector3(-_a.x, -_a.y, -_a.z);
        public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
        public static Vector3 operator /(Vector3 _a, float _d) => new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);
        /// <summary>
        /// The tolerance here is a squared distance under 1e-9, unlike Unity, which uses 1e-10 (its
        /// epsilon of 1e-5, squared), so this stub counts slightly farther vectors as equal.
        /// </summary>
        public static bool operator ==(Vector3 _a, Vector3 _b) => (_a - _b).sqrMagnitude < 1e-9f;
        public static bool operator !=(Vector3 _a, Vector3 _b) => !(_a == _b);

        public static float Distance(Vector3 _a, Vector3 _b)
        {
            return (_a - _b).magnitude;
        }

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
        {
            _t = Mathf.Clamp(_t, 0f, 1f);
            return _a + (_b - _a) * _t;
        }

        public static Vector3 Cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public override bool Equals(object _other) => _other is Vector3 _v && this == _v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Vector3Int
    {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int _x, int _y, int _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3Int one => new Vector3Int(1, 1, 1);
        public static Vector3Int up => new Vector3Int(0, 1, 0);

        public static Vector3Int RoundToInt(Vector3 _v)
        {
            return new Vector3Int(Mathf.RoundToInt(_v.x), Mathf.RoundToInt(_v.y), Mathf.RoundToInt(_v.z));
        }

        public static implicit operator Vector3(Vector3Int _v) => new Vector3(_v.x, _v.y, _v.z);
        public static Vector3Int operator +(Vector3Int _a, Vector3Int _b) => new Vector3Int(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        public static Vector3Int operator -(Vector3Int _a) => new Vector3Int(-_a.x, -_a.y, -_a.z);
        public static bool operator ==(Vector3Int _a, Vector3Int _b) => _a.x == _b.x && _a.y == _b.y && _a.z == _b.z;
        public static bool operator !=(Vector3Int _a, Vector3Int _b) => !(_a == _b);
        public override bool Equals(object _other) => _other is Vector3Int _v && this == _v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float _angle, Vector3 _axis)
        {
            Vector3 _n = _axis.normalized;
            double _half = _angle * Math.PI / 360.0;
            float _s = (float)Math.Sin(_half);
            return new Quaternion(_n.x * _s, _n.y * _s, _n.z * _s, (float)Math.Cos(_half));
        }

        /// <summary>Turns forward onto the direction: a turn about up, then a tilt about the right axis.</summary>
        public static Quaternion LookRotation(Vector3 _forward)
        {
            float _yaw = (float)(Math.Atan2(_forward.x, _forward.z) * 180.0 / Math.PI);
            float _flat = (float)Math.Sqrt(_forward.x * _forward.x + _forward.z * _forward.z);
            float _pitch = (float)(-Math.Atan2(_forward.y, _flat) * 180.0 / Math.PI);
            return AngleAxis(_yaw, Vector3.up) * AngleAxis(_pitch, Vector3.right);
        }

        public static Quaternion Inverse(Quaternion _q)
        {
            return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
                _a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            Vector3 _u = new Vector3(_q.x, _q.y, _q.z);
            Vector3 _t = Vector3.Cross(_u, _v) * 2f;
            return _v + _t * _q.w + Vector3.Cross(_u, _t);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 _origin, Vector3 _direction)
        {
            origin = _origin;
            direction = _direction.normalized;
        }

        public Vector3 GetPoint(float _distance)
        {
            return origin + direction * _distance;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float _value, float _min, float _max) => _value < _min ? _min : _value > _max ? _max : _value;
        public static int Clamp(int _value, int _min, int _max) => _value < _min ? _min : _value > _max ? _max : _value;
        public static float Abs(float _value) => Math.Abs(_value);
        public static int Abs(int _value) => Math.Abs(_value);
        public static int RoundToInt(float _value) => (int)Math.Round(_value, MidpointRounding.ToEven);
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        [Obsolete("Deprecated. Use Random.InitState")]
        public static int seed
        {
            // Seeding builds a System.Random, so a given seed gives a different sequence of
            // numbers than Unity's own generator gives for that seed.
            set => s_Random = new System.Random(value);
        }

        public static int Range(int _min, int _max) => _max <= _min ? _min : s_Random.Next(_min, _max);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a = 1f)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);

        public override string ToString()
        {
            // Pure green, red and white print as their names in this stub, unlike Unity, whose
            // Color.ToString always gives the RGBA form.
            return this.Equals(green) ? "green" : this.Equals(red) ? "red" : this.Equals(white) ? "white"
                : string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
        }
    }

    /// <summary>A colour ramp; this stand-in keeps two keys, at the start and at the end.</summary>
    [Serializable]
    public class Gradient
    {
        public Color StartColor = Color.white;
        public Color EndColor = Color.white;

        public Color Evaluate(float _time)
        {
            float _t = Mathf.Clamp(_time, 0f, 1f);
            return new Color(StartColor.r + (EndColor.r - StartColor.r) * _t, StartColor.g + (EndColor.g - StartColor.g) * _t,
                StartColor.b + (EndColor.b - StartColor.b) * _t, StartColor.a + (EndColor.a - StartColor.a) * _t);
        }
    }
}
