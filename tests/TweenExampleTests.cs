/*
 * Runs two example tween components one engine frame at a time and checks their transforms at set
 * frame counts. Each test resets the engine and builds its own objects, and the assertions expect
 * each leg of a tween to finish 50 frames after one first frame.
 */
using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The first commit's two DOTween examples, played on the engine stand-in's frames.
    public class TweenExampleTests
    {
        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        /// <summary>
        /// Tweened values are floats, so they are compared only to three decimal places.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
            Assert.Equal(expected.z, actual.z, 3);
        }

        [Fact]
        public void Basics_moves_both_cubes_relative_and_back_again()
        {
            Engine.Reset();
            GameObject cubeA = new GameObject("CubeA"), cubeB = new GameObject("CubeB");
            cubeA.transform.position = new Vector3(1, 1, 0);
            cubeB.transform.position = new Vector3(3, 0, 0);
            Basics basics = new GameObject("Basics").AddComponent<Basics>();
            basics.cubeA = cubeA.transform;
            basics.cubeB = cubeB.transform;

            // Both cubes move by the same offset (-2, 2, 0) from their own starts, so CubeA goes
            // from (1, 1) to (-1, 3) and CubeB from (3, 0) to (1, 2).
            Frames(1 + 50);
            Near(new Vector3(-1, 3, 0), cubeA.transform.position);
            Near(new Vector3(1, 2, 0), cubeB.transform.position);
            Frames(50);
            Near(new Vector3(1, 1, 0), cubeA.transform.position);
            Near(new Vector3(3, 0, 0), cubeB.transform.position);
            // Half of a third leg puts CubeA at (0, 2), the midpoint of (1, 1) and (-1, 3), so the
            // motion keeps going back and forth.
            Frames(25);
            Near(new Vector3(0, 2, 0), cubeA.transform.position);
        }

        [Fact]
        public void Sequences_moves_rotates_and_scales_as_laid_out_four_times_yoyo()
        {
            Engine.Reset();
            GameObject target = new GameObject("Target");
            new GameObject("Sequences").AddComponent<Sequences>().target = target.transform;

            Frames(1 + 50);
            Near(new Vector3(2, 2, 0), target.transform.position);
            Near(new Vector3(0, 135, 0), target.transform.eulerAngles);
            Near(Vector3.one, target.transform.localScale);
            // The second 50 frames move the target on to (4, 2) and squash its scale to (1, 0.2,
            // 1).
            Frames(50);
            Near(new Vector3(4, 2, 0), target.transform.position);
            Near(new Vector3(1, 0.2f, 1), target.transform.localScale);
            // From here the sequence plays backward, reaching (2, 2) and full scale again, then
            // the origin with no rotation.
            Frames(50);
            Near(new Vector3(2, 2, 0), target.transform.position);
            Near(Vector3.one, target.transform.localScale);
            Frames(50);
            Near(new Vector3(0, 0, 0), target.transform.position);
            Near(new Vector3(0, 0, 0), target.transform.eulerAngles);
            // After these later frames the target is still found at the origin, where the backward
            // run leaves it.
            Frames(200);
            Near(new Vector3(0, 0, 0), target.transform.position);
            Frames(50);
            Near(new Vector3(0, 0, 0), target.transform.position);
        }
    }
}
