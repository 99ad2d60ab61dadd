/*
 * Runs a list of loading steps one call at a time, in the order they were added. A step that
 * returns false is retried on the next runStage call, and only a true result moves to the next
 * step. runStage returns true only when every step has finished.
 */
using System.Collections.Generic;


namespace Planetbase
{
    // Simple loader for multiple sequential loading stages.
    // The beauty of it is that it's easy to modify the order of things without changing code.
    // First time elements are added to the list of stages so they are loaded in the specified order.
    public class Loader
    {
        public delegate bool Stage();

        private int mStageIndex = 0;
        private List<Stage> mStages = new List<Stage>();

        public bool runStage()
        {
            if(mStageIndex < mStages.Count)
            {
                PerformanceTimer timer = new PerformanceTimer();
                timer.start();
                // The index is saved before the step runs because it may advance, and the timing
                // log must name the step that just ran.
                int lastStage = mStageIndex;
                if(mStages[mStageIndex]()) mStageIndex++;
                timer.check("Load stage taking time: " + mStages[lastStage].Method.Name, 500);
                return false;
            }
            return true; // Loaded.
        }

        public void addStage(Stage stage) { mStages.Add(stage); }
    }
}
