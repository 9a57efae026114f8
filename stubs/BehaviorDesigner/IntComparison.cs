// Stands in for Behavior Designer's built-in IntComparison conditional (BehaviorDesigner.Runtime.Tasks.Unity.Math):
// succeeds when integer1 compares to integer2 as the operation says.
namespace BehaviorDesigner.Runtime.Tasks.Unity.Math
{
    public class IntComparison : Conditional
    {
        public enum Operation
        {
            LessThan,
            LessThanOrEqualTo,
            EqualTo,
            NotEqualTo,
            GreaterThanOrEqualTo,
            GreaterThan
        }

        public Operation operation;
        public SharedInt integer1 = new SharedInt();
        public SharedInt integer2 = new SharedInt();

        public override TaskStatus OnUpdate()
        {
            int a = integer1.Value, b = integer2.Value;
            bool holds = operation == Operation.LessThan ? a < b
                : operation == Operation.LessThanOrEqualTo ? a <= b
                : operation == Operation.EqualTo ? a == b
                : operation == Operation.NotEqualTo ? a != b
                : operation == Operation.GreaterThanOrEqualTo ? a >= b
                : a > b;
            return holds ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
