/*
 * Converts colors between Unity RGB and CIE L*a*b* so they can be blended and compared in Lab
 * space. FromColor linearizes each channel, maps it to XYZ, clamps and scales by the reference
 * white, then applies the Lab formulas, and ToColor reverses those steps; Lerp, Distance and
 * equality work on the three Lab fields.
 */
using UnityEngine;
using System;

[Serializable]
public struct LABColor {

    private float L;
    private float A;
    private float B;

    public LABColor(float l, float a, float b) {
        this.L = l;
        this.A = a;
        this.B = b;
    }

    /// <summary>
    /// Goes through FromColor, so the alpha of col is not kept.
    /// </summary>
    public LABColor(Color col)
	{
		LABColor c = LABColor.FromColor(col);
        this.L = c.l;
		this.A = c.a;
		this.B = c.b;
	}

    public float l {
        get {
            return this.L;
        }
        set {
            this.L = value;
        }
    }

    public float a {
        get {
            return this.A;
        }
        set {
            this.A = value;
        }
    }

    public float b {
        get {
            return this.B;
        }
        set {
            this.B = value;
        }
    }

    // from a to b
    public static LABColor Lerp(LABColor a, LABColor b, float t) {
        return new LABColor(Mathf.Lerp(a.l,b.l,t),Mathf.Lerp(a.a,b.a,t),Mathf.Lerp(a.b,b.b,t));
    }

    /// <summary>
    /// Converts both ends to Lab, blends there and converts back; the result's alpha is 1 whatever
    /// the inputs' alphas are.
    /// </summary>
    public static Color Lerp(Color a, Color b, float t) {
        return LABColor.Lerp(LABColor.FromColor(a),LABColor.FromColor(b),t).ToColor();
    }

    /// <summary>
    /// Euclidean distance over L, a and b; identical colors give 0.
    /// </summary>
    public static float Distance(LABColor a, LABColor b) {
        return Mathf.Sqrt(Mathf.Pow(a.l-b.l,2) + Mathf.Pow(a.a-b.a,2) + Mathf.Pow(a.b-b.b,2));
    }


    /// <summary>
    /// Worked case: white (1,1,1) linearizes to 1 per channel, giving X 0.9505, Y 1.0 and Z 1.089,
    /// so x, y and z are 1 and the result is L 100, a 0, b 0.
    /// </summary>
    public static LABColor FromColor(Color c) {
		
		float refX =  0.9505f;
		float refY =  1.0000f;
		float refZ =  1.0890f;
	
		float r = c.r;
		float g = c.g;
		float b = c.b;
	
		float _r = (r > 0.04045f) ? Mathf.Pow((r + 0.055f) / 1.055f, 2.4f) : (r / 12.92f);
		float _g = (g > 0.04045f) ? Mathf.Pow((g + 0.055f) / 1.055f, 2.4f) : (g / 12.92f);
		float _b = (b > 0.04045f) ? Mathf.Pow((b + 0.055f) / 1.055f, 2.4f) : (b / 12.92f);
		
		float X = _r * 0.4124f + _g * 0.3576f + _b * 0.1805f;
		float Y = _r * 0.2126f + _g * 0.7152f + _b * 0.0722f;
		float Z = _r * 0.0193f + _g * 0.1192f + _b * 0.9505f;
		
		// Clamps X, Y and Z to between 0 and the reference white, so Y cannot push L above 100.
		X = (X > 0.9505f) ? 0.9505f : (X < 0) ? 0 : X;
		Y = (Y > 1) ? 1 : (Y < 0) ? 0 : Y;
		Z = (Z > 1.089f) ? 1.089f : (Z < 0) ? 0: Z;
		
		
		LABColor lab = new LABColor(0,0,0);
		float x = X / refX;
		float y = Y / refY;
		float z = Z / refZ;
	
		// Below 0.008856 a linear segment replaces the cube root; black gives 16/116 on each axis,
		// so L, a and b are all 0.
		x = ( x > 0.008856f ) ? Mathf.Pow( x, 1.0f/3.0f ) : ( 7.787f * x ) + 16.0f/116.0f;
		y = ( y > 0.008856f ) ? Mathf.Pow( y, 1.0f/3.0f ) : ( 7.787f * y ) + 16.0f/116.0f;
		z = ( z > 0.008856f ) ? Mathf.Pow( z, 1.0f/3.0f ) : ( 7.787f * z ) + 16.0f/116.0f;
	
		lab.l = ( 116 * y ) - 16;
		lab.a = 500 * ( x - y );
		lab.b = 200 * ( y - z );
		
		return lab;
    }

    public static Color ToColor(LABColor lab) {
		
		float refX =  0.9505f;
		float refY =  1.0000f;
		float refZ =  1.0890f;
		
		float Y = (lab.l + 16.0f) / 116.0f;
		float X = Y + lab.a / 500.0f;
		float Z = Y - lab.b / 200.0f;
	
		float epsilon = 6.0f/29.0f;
	
		// Values at or below 6/29 take the linear branch that matches the segment in FromColor; L
		// 0 gives Y 16/116 and so fY 0.
		float fX = X > epsilon ? refX * (X*X*X) : (X - (16.0f/116.0f)) * 3 * (epsilon*epsilon) * refX; 
		float fY = Y > epsilon ? refY * (Y*Y*Y) : (Y - (16.0f/116.0f)) * 3 * (epsilon*epsilon) * refY;
		float fZ = Z > epsilon ? refZ * (Z*Z*Z) : (Z - (16.0f/116.0f)) * 3 * (epsilon*epsilon) * refZ;			
	
		float r =  3.2410f * fX - 1.5374f * fY - 0.4986f * fZ;
		float g = -0.9692f * fX + 1.8760f * fY + 0.0416f * fZ;
		float b =  0.0556f * fX - 0.2040f * fY + 1.0570f * fZ;	
	
		r = r <= 0.0031308f ? 12.92f * r : 1.055f * Mathf.Pow(r,5.0f/12.0f) - 0.055f;
		g = g <= 0.0031308f ? 12.92f * g : 1.055f * Mathf.Pow(g,5.0f/12.0f) - 0.055f;
		b = b <= 0.0031308f ? 12.92f * b : 1.055f * Mathf.Pow(b,5.0f/12.0f) - 0.055f;
	
		// Only negatives are clamped; a channel above 1 passes through unchanged.
		r = (r < 0) ? 0 : r;
		g = (g < 0) ? 0 : g;
		b = (b < 0) ? 0 : b;
		
		return new Color(r,g,b);
    }

    public Color ToColor() {
        return LABColor.ToColor(this);
    }

    public override string ToString() {
        return "L:"+this.l+" A:"+this.a+" B:"+this.b;
    }

    /// <summary>
    /// Matches only another LABColor whose three fields are exactly equal, with no tolerance.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj == null || GetType() != obj.GetType())
         return false;
      
	  LABColor item = (LABColor)obj;

      return this == item;
	 }
   
   public override int GetHashCode() {
      return this.l.GetHashCode() ^ this.a.GetHashCode() ^ this.b.GetHashCode();
   }
   
   public static bool operator ==(LABColor item1, LABColor item2)
   {
      return (item1.l == item2.l && item1.a == item2.a && item1.b == item2.b);
   }
   
   public static bool operator !=(LABColor item1, LABColor item2)
   {
      return (item1.l != item2.l || item1.a != item2.a || item1.b != item2.b);
   }
 
}
