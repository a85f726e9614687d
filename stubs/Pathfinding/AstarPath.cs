// Stand-in for the A* Pathfinding Project (Pathfinding, AstarPath), plain: a scan that has no graphs and reports when done.
using System;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public static event Action<AstarPath> OnPostScan;

    private void Awake()
    {
        active = this;
    }

    public void Scan()
    {
        OnPostScan?.Invoke(this);
    }
}

namespace Pathfinding
{
    public class GraphUpdateObject
    {
        public int setTag;
        public bool modifyTag;

        public GraphUpdateObject(Bounds bounds)
        {
        }
    }
}
