/*
 * Holds a growing list of 3D control points and evaluates a cardinal spline through them, segment
 * by segment. Segment i runs from point i to point i+1 and is shaped by points i-1 and i+2, so
 * GetPosition needs one point before and two after. The position comes from multiplying the row
 * [1, t, t², t³] by a 4×4 basis built from BlendWeight, then by the four control points. Changing
 * BlendWeight rebuilds that basis. GetTangent differentiates numerically through GetPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spline {
	/// <summary>
	/// Only the list's starting capacity; AddPoint keeps appending past it.
	/// </summary>
	const int poolSize = 500;
	
    List<Vector3> points = new List<Vector3>(poolSize);
    
    float blendWeight = 0.5f;
    Matrix blendMtx = Matrix.ZeroMatrix(4, 4);
    
    public Spline() {
        GenerateBlendMtx();
    }
    
    // Expose blend weight as a property so that we regenerate our matrix when it changes
    public float BlendWeight {
        get { return blendWeight; }
        set {
            blendWeight = value;
            GenerateBlendMtx();
        }
    }
    
    /// <summary>
    /// Row r holds the coefficients of t^r. At t=0 only row 0 counts, and it picks the current
    /// point. At t=1 each column sums to 0 except the third, which sums to 1, so the curve ends
    /// exactly at the next point. A weight of 0.5 gives the Catmull-Rom basis.
    /// </summary>
    void GenerateBlendMtx() {
        blendMtx[0, 0] = 0;
        blendMtx[0, 1] = 1;
        blendMtx[0, 2] = 0;
        blendMtx[0, 3] = 0;
        
        blendMtx[1, 0] = -blendWeight;
        blendMtx[1, 1] = 0;
        blendMtx[1, 2] = blendWeight;
        blendMtx[1, 3] = 0;
        
        blendMtx[2, 0] = 2*blendWeight;
        blendMtx[2, 1] = blendWeight-3;
        blendMtx[2, 2] = 3-2*blendWeight;
        blendMtx[2, 3] = -blendWeight;
        
        blendMtx[3, 0] = -blendWeight;
        blendMtx[3, 1] = 2-blendWeight;
        blendMtx[3, 2] = blendWeight-2;
        blendMtx[3, 3] = blendWeight;
    }
    
    // Returns the number of points in the collection
    public int NumPoints() {
        return points.Count;
    }
    
    // Returns the specified point
    public Vector3 GetPoint(int pointIdx) {
        if (pointIdx < 0 || pointIdx >= points.Count) { throw new UnityException("Bad point index: " + pointIdx); }
        return points[pointIdx];
    }
    
    // Add our point to the collection
    public void AddPoint(Vector3 pos) {
        points.Add(pos);
    }
    
	public Vector3 GetPosition(int pointIdx, float t) {
		// Valid indices run from 1 to Count-3, because one point before and two after must exist.
		if (pointIdx < 1 || pointIdx >= points.Count-2) { throw new UnityException("Bad point index"); }

        Matrix tMtx = Matrix.ZeroMatrix(1, 4);
        tMtx[0, 0] = 1;
        tMtx[0, 1] = t;
        tMtx[0, 2] = t * t;
        tMtx[0, 3] = t * t * t;
        
        // 1×4 times 4×4 gives the four weights for the control points.
        Matrix partialMtx = Matrix.StupidMultiply(tMtx, blendMtx);
        
        Matrix wayPointsMtx = Matrix.ZeroMatrix(4, 3);
        
        Vector3 last = points[pointIdx-1];
        Vector3 current = points[pointIdx];
        Vector3 next = points[pointIdx+1];
        Vector3 nextNext = points[pointIdx+2];
        
        wayPointsMtx[0, 0] = last.x;
        wayPointsMtx[0, 1] = last.y;
        wayPointsMtx[0, 2] = last.z;
        
        wayPointsMtx[1, 0] = current.x;
        wayPointsMtx[1, 1] = current.y;
        wayPointsMtx[1, 2] = current.z;
        
        wayPointsMtx[2, 0] = next.x;
        wayPointsMtx[2, 1] = next.y;
        wayPointsMtx[2, 2] = next.z;
        
        wayPointsMtx[3, 0] = nextNext.x;
        wayPointsMtx[3, 1] = nextNext.y;
        wayPointsMtx[3, 2] = nextNext.z;
        
        // The weights times the 4×3 control-point rows give the 1×3 position.
        Matrix finalMtx = Matrix.StupidMultiply(partialMtx, wayPointsMtx);
        
        return new Vector3((float)finalMtx[0,0], (float)finalMtx[0,1], (float)finalMtx[0,2]);
	}
	
	public Vector3 GetTangent(int pointIdx, float t) {
        if (pointIdx < 0 || pointIdx >= points.Count) { throw new UnityException("Bad point index"); }
		
        // Samples 0.01 either side, clamped to [0, 1], so at either end of the segment the
        // difference is one-sided.
        float t1 = Mathf.Clamp01(t-0.01f);
        float t2 = Mathf.Clamp01(t+0.01f);
        
        return Vector3.Normalize(GetPosition(pointIdx, t2) - GetPosition(pointIdx, t1));
	}
	
	/// <summary>
	/// Draws a unit-length ray at each point that starts a segment, along the direction the curve
	/// leaves it.
	/// </summary>
	public void DebugDraw(int resolution = 20) {
        for (int i = 1, iEnd = points.Count - 2; i < iEnd; i++) {
            // GetPosition accepts indices 1 to Count-3.
            Debug.DrawRay(GetPoint(i), GetTangent(i, 0));
        }
	}
}
