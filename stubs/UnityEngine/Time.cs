// Stand-in for Unity's Time: game time advanced by the engine's frames, scaled by timeScale, and
// the unscaled (real) time beside it.
namespace UnityEngine
{
    /// <summary>
    /// Time moves only when a frame begins, so realtimeSinceStartup equals unscaledTime and stays
    /// fixed within a frame, unlike Unity, which reads the real clock.
    /// </summary>
    public static class Time
    {
        static float scaledTime, unscaledTimeValue, delta, unscaledDelta, fixedTimeValue;
        static bool inFixedStep;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;

        public static float time
        {
            get { return inFixedStep ? fixedTimeValue : scaledTime; }
        }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : delta; }
        }

        public static float unscaledTime
        {
            get { return unscaledTimeValue; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledDelta; }
        }

        public static float realtimeSinceStartup
        {
            get { return unscaledTimeValue; }
        }

        internal static void BeginFrame(float realDelta)
        {
            frameCount++;
            unscaledDelta = realDelta;
            unscaledTimeValue += realDelta;
            delta = realDelta * timeScale;
            scaledTime += delta;
        }

        internal static void BeginFixedStep()
        {
            inFixedStep = true;
            fixedTimeValue += fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }

        internal static void Reset()
        {
            scaledTime = unscaledTimeValue = delta = unscaledDelta = fixedTimeValue = 0f;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
