// Stand-in of UnityEngine's math types (Color, Rect, Ray) for running the game without Unity, written from the game's calls.
using System.Globalization;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
        public static Color operator *(Color a, float d) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
        public static Color operator *(float d, Color a) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }
        public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Color)) return false;
            Color c = (Color)other;
            return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        }
        public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Rect
    {
        float m_fX, m_fY, m_fWidth, m_fHeight;

        public Rect(float x, float y, float width, float height) { m_fX = x; m_fY = y; m_fWidth = width; m_fHeight = height; }

        public float x { get { return m_fX; } set { m_fX = value; } }
        public float y { get { return m_fY; } set { m_fY = value; } }
        public float width { get { return m_fWidth; } set { m_fWidth = value; } }
        public float height { get { return m_fHeight; } set { m_fHeight = value; } }
        public float xMin { get { return m_fX; } set { float old = xMax; m_fX = value; m_fWidth = old - m_fX; } }
        public float yMin { get { return m_fY; } set { float old = yMax; m_fY = value; m_fHeight = old - m_fY; } }
        public float xMax { get { return m_fWidth + m_fX; } set { m_fWidth = value - m_fX; } }
        public float yMax { get { return m_fHeight + m_fY; } set { m_fHeight = value - m_fY; } }

        public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_fX, m_fY, m_fWidth, m_fHeight); }
    }

    public struct Ray
    {
        Vector3 m_vOrigin;
        Vector3 m_vDirection;

        public Ray(Vector3 origin, Vector3 direction) { m_vOrigin = origin; m_vDirection = direction.normalized; }

        public Vector3 origin { get { return m_vOrigin; } set { m_vOrigin = value; } }
        public Vector3 direction { get { return m_vDirection; } set { m_vDirection = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_vOrigin + m_vDirection * distance; }
    }
}
