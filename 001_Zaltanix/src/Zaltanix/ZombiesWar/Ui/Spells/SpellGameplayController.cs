/*
 * Drives one spell through its phases by setting flags on the model and playing the matching view
 * step: prepare, then cast, then execute. The view's cast callback starts execution, and the
 * execute callback marks the spell finished.
 */
using Zaltanix.ZombiesWar.Gameplay.Spells;
using Zaltanix.ZombiesWar.Model.Spells;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Spells
{
  public class SpellGameplayController : MonoBehaviour
  {
    public SpellGameplayModel Model { get; private set; }
    public SpellView View { get; private set; }

    public void BindTo(SpellGameplayModel model, SpellView view)
    {
      Model = model;
      View = view;
    }

    public void PrepareToCast()
    {
      Model.IsPrepared = true;
      View.Prepare();
    }

    /// <summary>
    /// Execute runs from the view's completion callback, so IsExecuteFinished becomes true only
    /// after both the cast and execute view steps report completion.
    /// </summary>
    public void Cast()
    {
      Model.IsCastingStarted = true;
      View.Cast(() =>
      {
        Model.IsCastingFinished = true;
        Execute();
      });
    }

    public void Execute()
    {
      Model.IsExecuteStarted = true;
      View.Execute(() => { Model.IsExecuteFinished = true; });
    }

    public void Tick(double time, float deltaTime)
    {
      View.Tick(time, deltaTime);
    }
  }
}
