/*
 * Measures the offset from p1 to p2 as a horizontal heading relative to initAngle, a vertical
 * pitch, and horizontal and vertical distances; callers read the public fields after calculParam.
 */
using UnityEngine;

public class Param2Point {

    public float angleXZ;
    public float angleXY;
    public float distanceXZ = 0;
    public float distanceY = 0;

    private Vector3 vDiff  = new Vector3(0,0,0);

    public Param2Point()
    {
    }
    
    public void calculParam(Vector3 p1,Vector3 p2 , float initAngle)
    {
        vDiff.x = p2.x - p1.x;      vDiff.y = p2.y - p1.y;      vDiff.z = p2.z - p1.z;
        distanceXZ = Mathf.Sqrt(vDiff.x*vDiff.x + vDiff.z*vDiff.z);
        distanceY = vDiff.y;
        
        // Points that coincide or sit directly above each other give zero angles, which also
        // avoids dividing by zero below.
        if(distanceXZ == 0)
        {
            angleXZ = 0;            angleXY = 0;
            return;
        }
        if(vDiff.x == 0)
        {
            if(vDiff.z <= 0)
                angleXZ = 180;
            else
                angleXZ = 0;
        }
        else
            angleXZ = Mathf.Acos(vDiff.z/distanceXZ) * (180/Mathf.PI);
        
        // Acos only covers 0 to 180, so a negative x mirrors the heading; for example, x=-1 and
        // z=0 gives 90, which becomes 270.
        if(vDiff.x < 0)
            angleXZ = 360-angleXZ;

        // Subtracting initAngle and wrapping keeps the heading within -180 to 180; 270 minus 0
        // becomes -90.
        angleXZ -= initAngle;
        if(angleXZ > 180)
            angleXZ = angleXZ-360;
        if(angleXZ < -180)
            angleXZ = angleXZ+360;

        // The pitch is negative when p2 is above p1.
        angleXY = -Mathf.Atan(distanceY/distanceXZ) * (180/Mathf.PI) ;
    }

    public float maxDistance()
    {
        return Mathf.Max(distanceXZ,Mathf.Abs(distanceY));
    }
	   
}
