// The level prefabs Prefabs/Level/Level_F_S: a root with LevelDataMono, an OriginalPosition for
// the ball, targets up the board, side and back walls, and across the stages one of each prop.
// Bonus stages (even F, S 5) hold diamond points under D_Path children instead of targets.
using DG.Tweening;
using GameLogic;
using GameLogic.Config;
using GameLogic.Prop;
using UnityEngine;

namespace Host
{
    public static class Levels
    {
        /// <summary>
        /// Both colours are shared by every target Build makes; TargetColor tints the target's
        /// material and DeathColor is handed to each LevelTarget through its DeathColor field.
        /// </summary>
        static readonly Color TargetColor = new Color(1f, 0.6f, 0.2f);
        static readonly Color DeathColor = new Color(0.3f, 0.3f, 0.3f);

        /// <summary>
        /// Builds one level's object tree under a new root and returns it. f is the zero-based
        /// stage and s the sub-stage. Scenes.RegisterResources calls it for every f and s and
        /// registers each result as a level prefab.
        /// </summary>
        public static GameObject Build(int f, int s)
        {
            // With f 2 and s 3 the root is named "Level_2_3", the same suffix as its resource key
            // "Prefabs/Level/Level_2_3".
            var root = Scenes.Obj(string.Format("Level_{0}_{1}", f, s));
            var data = root.AddComponent<LevelDataMono>();
            data.data.ID = new LevelID(f, s);
            // The same IsDiamondLevel test also picks the early-return branch below, so the bonus
            // difficulty and the diamond layout always go together.
            data.levelDifficulty = LevelManager.IsDiamondLevel(new LevelID(f, s)) ? ELevelDifficulty.Dif_Bonus : ELevelDifficulty.Dif_1;
            // The ball starts at z -8. The walls, props and targets sit further up the board, at
            // higher z.
            Scenes.Obj("OriginalPosition", root.transform, new Vector3(0, 0, -8));

            // Stage 2 (F 1) has bounce walls; the others normal walls.
            bool bounce = f == 1;
            // The size goes only to the BoxCollider, because Scenes.Obj sets no scale. The side
            // walls stand at x ±7 and are 26 deep. The back wall at z 12 is 16 wide, so it spans
            // both side walls.
            Wall(root, "Wall_Left", new Vector3(-7, 0, 0), new Vector3(2, 2, 26), bounce);
            Wall(root, "Wall_Right", new Vector3(7, 0, 0), new Vector3(2, 2, 26), bounce);
            Wall(root, "Wall_Back", new Vector3(0, 0, 12), new Vector3(16, 2, 2), bounce);

            if (LevelManager.IsDiamondLevel(new LevelID(f, s)))
            {
                var path = Scenes.Obj("D_Path1", root.transform);
                // Five points along the centre line at z -5, -2.5, 0, 2.5 and 5, spaced 2.5 apart.
                for (int i = 0; i < 5; i++) Scenes.Obj("Point" + i, path.transform, new Vector3(0, 0, -5 + 2.5f * i));
                // What the prefab's "Set Value" context menu stores: each D_Path child is a layout.
                data.data.DiamondPath = new[] { path };
                return root;
            }

            // Sub-stage 1 of each stage holds a prop, sub-stage 2 of stage 1 a tweened target; the
            // other sub-stages a plain wedge of targets.
            switch (s == 1 ? f : -(f * 10 + s))
            {
                // The switch key gives sub-stage 1 the stage number itself, so stages 0 to 4 each
                // get a case and later stages fall to default. Other sub-stages map to -(f*10+s),
                // which is always negative. So f 0, s 2 gives -2, the tweened case, and f 1, s 2
                // gives -12, which goes to default.
                case 0:
                    // A wedge at depth 3. Only its front target gets CollisionColor, with a red
                    // "Hit" material as its Collision value.
                    Cluster(root, 3).gameObject.AddComponent<CollisionColor>().Collision = Scenes.Mat("Hit", Color.red);
                    break;
                case 1:
                    // Two bombs near the centre, with targets at each side at depths 3 and 4.
                    Bomb(root, new Vector3(0, 0, 2));
                    Bomb(root, new Vector3(1.8f, 0, 3.2f));
                    Target(root, new Vector3(-1.5f, 0, 3));
                    Target(root, new Vector3(3.5f, 0, 4));
                    break;
                case 2:
                    // The entry gate sits on the ball's line at z -4 and the exit gate off to the
                    // left at z 6. Each gate's RelativeGate points at the other, linking them both
                    // ways.
                    var gateIn = Prop<TransGate>(root, "TransGate_In", new Vector3(0, 0, -4), new Vector3(2, 1, 1));
                    var gateOut = Prop<TransGate>(root, "TransGate_Out", new Vector3(-4, 0, 6), new Vector3(1, 1, 2));
                    gateIn.RelativeGate = gateOut;
                    gateOut.RelativeGate = gateIn;
                    // The entry gate faces back toward the ball and the exit gate faces right,
                    // toward the two targets set just right of it at z 6.
                    gateIn.Direction = Vector3.back;
                    gateOut.Direction = Vector3.right;
                    Target(root, new Vector3(-2.5f, 0, 6));
                    Target(root, new Vector3(-1.2f, 0, 6));
                    break;
                case 3:
                    // A trigger sphere of radius 1 at z -2, between the ball's start at z -8 and
                    // the wedge at depth 5.
                    var pool = Scenes.Obj("Whirlpool", root.transform, new Vector3(0, 0, -2));
                    var col = pool.AddComponent<SphereCollider>();
                    col.radius = 1f;
                    col.isTrigger = true;
                    pool.AddComponent<Whirlpool>();
                    Cluster(root, 5);
                    break;
                case 4:
                    var acc = Prop<Accelerator>(root, "Accelerator", new Vector3(0, 0, -4), new Vector3(2, 1, 2));
                    // The push is 400 along +z, toward the wedge at depth 3.
                    acc.Force = new Vector3(0, 0, 400);
                    // The effect child only gets an Animation component and no clip.
                    Scenes.Obj("effect_jiasu", acc.transform).AddComponent<Animation>();
                    Cluster(root, 3);
                    break;
                case -2:
                    // Only the wedge's front target moves. It is marked movable and given a
                    // looping DOTween LocalMove toward local (0,0,2.5) over 8 seconds at a linear
                    // ease. A loops value of -1 repeats it without end, and Yoyo plays it back and
                    // forth.
                    var mover = Cluster(root, 3);
                    mover.IsMovable = true;
                    var anim = mover.gameObject.AddComponent<DOTweenAnimation>();
                    anim.animationType = DOTweenAnimationType.LocalMove;
                    anim.endValueV3 = new Vector3(0, 0, 2.5f);
                    anim.duration = 8f;
                    anim.easeType = Ease.Linear;
                    anim.loops = -1;
                    anim.loopType = LoopType.Yoyo;
                    // CollisionKillTween lists the moving target itself as the object whose tween
                    // is killed.
                    mover.gameObject.AddComponent<CollisionKillTween>().NeedToKillTweenObjs = new[] { mover.gameObject };
                    break;
                default:
                    Cluster(root, 3);
                    break;
            }
            return root;
        }

        /// <summary>Three targets in a wedge; answers the first, on the ball's line at depth z.</summary>
        static LevelTarget Cluster(GameObject root, float z)
        {
            // The front target is at (0,0,z) and the other two are one unit deeper at x ±0.6. For
            // z 3 that gives (0,0,3), (-0.6,0,4) and (0.6,0,4).
            var front = Target(root, new Vector3(0, 0, z));
            Target(root, new Vector3(-0.6f, 0, z + 1));
            Target(root, new Vector3(0.6f, 0, z + 1));
            return front;
        }

        static LevelTarget Target(GameObject root, Vector3 pos)
        {
            var go = Scenes.Obj("Target", root.transform, pos);
            // The tag and the layer share the name "LevelTarget".
            go.tag = "LevelTarget";
            go.layer = LayerMask.NameToLayer("LevelTarget");
            go.AddComponent<MeshRenderer>().sharedMaterial = Scenes.Mat("Target", TargetColor);
            // A drag of 1 makes a struck target slow down rather than slide on.
            go.AddComponent<Rigidbody>().drag = 1f;
            go.AddComponent<SphereCollider>().radius = 0.5f;
            var target = go.AddComponent<LevelTarget>();
            target.DeathColor = DeathColor;
            return target;
        }

        static void Wall(GameObject root, string name, Vector3 pos, Vector3 size, bool bounce)
        {
            var go = Scenes.Obj(name, root.transform, pos);
            // The bounce flag picks both the tag and the wall component, so a wall never carries
            // both kinds.
            go.tag = bounce ? "BounceWall" : "NormalWall";
            go.layer = LayerMask.NameToLayer("LevelObj");
            go.AddComponent<MeshRenderer>().sharedMaterial = Scenes.Mat("Wall", Color.gray);
            go.AddComponent<BoxCollider>().size = size;
            if (bounce) go.AddComponent<BounceWall>();
            else go.AddComponent<NormalWall>();
        }

        /// <summary>
        /// A trigger sphere of radius 0.5 holds the Bomb component. Its blast has a radius of 2.5,
        /// a Power of 300 and an HPower of 0.
        /// </summary>
        static void Bomb(GameObject root, Vector3 pos)
        {
            var go = Scenes.Obj("Bomb", root.transform, pos);
            go.AddComponent<MeshRenderer>().sharedMaterial = Scenes.Mat("Bomb", Color.black);
            var col = go.AddComponent<SphereCollider>();
            col.radius = 0.5f;
            col.isTrigger = true;
            var bomb = go.AddComponent<Bomb>();
            bomb.Radius = 2.5f;
            bomb.Power = 300f;
            bomb.HPower = 0f;
        }

        /// <summary>
        /// Makes a trigger box with a white material named after the object and returns the added T
        /// component, so the caller can set that prop's own fields. The TransGate and Accelerator
        /// cases use it.
        /// </summary>
        static T Prop<T>(GameObject root, string name, Vector3 pos, Vector3 size) where T : Component
        {
            var go = Scenes.Obj(name, root.transform, pos);
            go.AddComponent<MeshRenderer>().sharedMaterial = Scenes.Mat(name, Color.white);
            var col = go.AddComponent<BoxCollider>();
            col.size = size;
            col.isTrigger = true;
            return go.AddComponent<T>();
        }
    }
}
