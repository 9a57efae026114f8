/*
 * Shows a progress label and bar, capping text of the form "current/target" so that progress past
 * the target reads as complete.
 */
using TMPro;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  public class ProgressWidget : MonoBehaviour
  {
    [SerializeField] private TextMeshProUGUI _progressLabel;

    [SerializeField] private GenericProgressBar _progressBar;

    public void Refresh(float progress, string visualProgress)
    {
      var visual = visualProgress.Split('/');
      if (visual.Length == 2)
      {
        // Both halves must parse as integers, or int.Parse throws; for example, "7/5" becomes
        // "5/5" with progress 1, while text without exactly one '/' passes through unchanged.
        if (int.Parse(visual[0]) >= int.Parse(visual[1]))
        {
          visualProgress = visual[1] + "/" + visual[1];
          progress = 1;
        }
      }

      _progressLabel.text = visualProgress;
      _progressBar.SetProgress(progress, true);
    }
  }
}
