// Stand-in for UnityEngine's 2D physics, geometry only: colliders are axis-aligned boxes, casts
// find the boxes that the shape meets along its segment, bodies move by their velocity and
// overlapping pairs with a trigger get OnTriggerEnter2D / OnTriggerExit2D. No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal Vector2 half => new Vector2(MathF.Abs(size.x * transform.lossyScale.x) / 2, MathF.Abs(size.y * transform.lossyScale.y) / 2);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask pMask) => pMask.value;
        public static implicit operator LayerMask(int pValue) => new LayerMask { value = pValue };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D Raycast(Vector2 pOrigin, Vector2 pDirection, float pDistance, int pLayerMask) =>
            Cast(pOrigin, Vector2.zero, pDirection, pDistance).FirstOrDefault(h => (pLayerMask & (1 << h.collider.gameObject.layer)) != 0);

        /// <summary>
        /// The circle is cast as a square of half-size pRadius, so near its corners it hits boxes
        /// that Unity's circle would miss.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 pOrigin, float pRadius, Vector2 pDirection, float pDistance) =>
            Cast(pOrigin, new Vector2(pRadius, pRadius), pDirection, pDistance);

        /// <summary>
        /// The box is cast unrotated; pAngle is not used.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 pOrigin, Vector2 pSize, float pAngle, Vector2 pDirection, float pDistance) =>
            Cast(pOrigin, pSize / 2, pDirection, pDistance);

        private static IEnumerable<Collider2D> Colliders() =>
            EngineLoop.All().SelectMany(o => o.components).OfType<Collider2D>().Where(c => c.isActiveAndEnabled);

        /// <summary>
        /// Every collider that a box of half-size pHalf meets moving along the segment, nearest first.
        /// </summary>
        private static RaycastHit2D[] Cast(Vector2 pOrigin, Vector2 pHalf, Vector2 pDirection, float pDistance)
        {
            Vector2 dir = pDirection.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Colliders())
            {
                Vector2 centre = collider.transform.position;
                Vector2 reach = collider.half + pHalf;
                float enter = 0;
                float exit = pDistance;
                if (Slab(pOrigin.x - centre.x, dir.x, reach.x, ref enter, ref exit) && Slab(pOrigin.y - centre.y, dir.y, reach.y, ref enter, ref exit))
                    hits.Add(new RaycastHit2D { collider = collider, point = pOrigin + dir * enter, distance = enter });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>
        /// Narrows [pEnter, pExit] to where the moving point lies within pReach of the centre on one axis.
        /// </summary>
        private static bool Slab(float pOffset, float pDir, float pReach, ref float pEnter, ref float pExit)
        {
            if (MathF.Abs(pDir) < 1e-6f)
                return MathF.Abs(pOffset) <= pReach;
            float a = (-pReach - pOffset) / pDir;
            float b = (pReach - pOffset) / pDir;
            pEnter = MathF.Max(pEnter, MathF.Min(a, b));
            pExit = MathF.Min(pExit, MathF.Max(a, b));
            return pEnter <= pExit;
        }

        internal static void Step()
        {
            foreach (Rigidbody2D body in EngineLoop.All().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
                body.transform.position = body.transform.position + (Vector3) (body.linearVelocity * EngineLoop.FrameTime);

            List<Collider2D> colliders = Colliders().ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Vector2 gap = (Vector2) a.transform.position - (Vector2) b.transform.position;
                    // No Rigidbody2D is needed for a trigger pair here, unlike Unity, which sends
                    // trigger messages only when at least one side has one.
                    if ((a.isTrigger || b.isTrigger) && MathF.Abs(gap.x) < a.half.x + b.half.x && MathF.Abs(gap.y) < a.half.y + b.half.y)
                        now.Add((a, b));
                }
            }
            foreach (var pair in now.Where(p => !touching.Contains(p)))
                Tell(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)))
                Tell(pair, "OnTriggerExit2D");
            touching = now;
        }

        /// <summary>
        /// Each side's behaviours hear of the other's collider, while their object is active.
        /// </summary>
        private static void Tell((Collider2D a, Collider2D b) pPair, string pMessage)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { pPair, (pPair.b, pPair.a) })
            {
                foreach (Behaviour behaviour in self.gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (behaviour.gameObject.activeInHierarchy)
                        behaviour.Send(pMessage, other);
                }
            }
        }
    }
}
