/*
 * Wraps the A* Pathfinding Project's graph scan. Init subscribes to the post-scan event and runs a
 * first scan, and Manage rescans on demand. Each completed scan increments gridVersion, so callers
 * can tell that the graph changed. Dispose removes the static event subscription.
 */
using Pathfinding;
using UnityEngine;

namespace Zaltanix.IdleMarket.PathFinding
{
    class PathFindingSystem
    {
        bool pathfindingInvalidated = false;
        public int gridVersion { get; private set; }
        Vector3 _safePathFrom;
        Vector3 _safePathTo;
        GraphUpdateObject guo;

        public void Init()
        {
            gridVersion = 0;
            AstarPath.OnPostScan += OnRebuildEnds;
            ResetPathfinding();
        }

        void ResetPathfinding()
        {
            if (guo == null)
            {
                // Built once and reused across resets; its bounds are a 100-unit cube centred at
                // the origin.
                guo = new GraphUpdateObject(new Bounds(new Vector3(0, 0, 0), new Vector3(100, 100, 100)));
            }

            guo.setTag = 0;
            guo.modifyTag = true;
            AstarPath.active.Scan();
        }

        public void Dispose()
        {
            AstarPath.OnPostScan -= OnRebuildEnds;
        }

        public void InvalidatePathFinding()
        {
            pathfindingInvalidated = true;
        }

        public void Manage()
        {
            Debug.Log("Rebuilding...");
            AstarPath.active.Scan();
            pathfindingInvalidated = false;
        }

        void OnRebuildEnds(AstarPath script)
        {
            Debug.Log("Rebuild complete!");
            gridVersion++;
        }
    }
}
