using UnityEngine;

namespace TutorialThongMinhVaiLoz
{
    /// <summary>
    /// Counts the checkpoints of the running tutorial step and moves GameData.Tutorial on when the step is done.
    /// </summary>
    public class TutorialController : MonoBehaviour {
        public MapPrefab MapTutorial;

        int countingStep = -1;
        int checks;

        public void CompleteCheckPoint(int step, int count) {
            if (step != countingStep) {
                countingStep = step;
                checks = 0;
            }
            checks++;
            if (checks < count) return;
            checks = 0;
            GameData.instance.Tutorial = step >= (int)TUTORIAL_STEP.Endlessmode ? -1 : step + 1;
        }
    }
}
