// Stand-in for MegaShapes, the spline plug-in that builds the road's meshes: the loft as a plain
// component, and a line's splines whose knot points the scene sets.
using System.Collections.Generic;
using UnityEngine;

public class MegaShapeLoft : MonoBehaviour { }

public class MegaShapeLine : MonoBehaviour
{
    public List<MegaSpline> splines;
}

public class MegaSpline
{
    public List<MegaKnot> knots = new List<MegaKnot>();
}

public class MegaKnot
{
    public Vector3 p;
}
