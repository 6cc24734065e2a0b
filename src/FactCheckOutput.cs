/*
 * A fact-node step that always passes its own check and returns the node it was built on.
 */
namespace Archmage 
{ 
 public class FactCheckOutput<T> : FactNode
 { 
  protected FactNode previous;
  public FactCheckOutput(FactNode previous)
  {
   this.previous = previous;
  }
  protected override FactNode GetPrevious()
  {
   return previous;
  }
  protected override bool EvaluateSelf()
  {
   return true;
  }
 }
}
