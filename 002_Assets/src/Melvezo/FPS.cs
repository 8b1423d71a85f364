
/*
 * Counts frames in each Update and, once at least one real-time second has passed since the last
 * measurement, sets Fps to frames over elapsed time; e.g. 75 frames in 1.25 s gives 60. FpsChanged
 * is true only for that one Update.
 */
namespace Melvezo
{
    public class FpsModule : Module
    {
        float lastMeasureTime = 0.0f;
        public float ElapsedTime = 0.0f;
        public int Frames = 0;
        public float Fps = 0.0f;
        public bool FpsChanged = false;

        public override void Update()
        {
            ++Frames;
            var time = UnityEngine.Time.realtimeSinceStartup;
            if (time - lastMeasureTime >= 1.0f)
            {
                ElapsedTime = time - lastMeasureTime;
                lastMeasureTime = time;
                Fps = Frames / ElapsedTime;
                Frames = 0;
                FpsChanged = true;
            }
            else
            {
                FpsChanged = false;
            }
        }
    }
}
