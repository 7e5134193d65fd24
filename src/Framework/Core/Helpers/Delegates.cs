/*
 * Delegate types plus an extension that folds the results of every subscriber of a multicast float
 * delegate. Invoking such a delegate directly would return only the last subscriber's result.
 */
namespace ElleLia.Helpers
{
    public delegate float FloatDelegate();

    public delegate int IntDelegate<in T>(T p_value);

    public enum MathDelegateOperation
    {
        Add
    }

    public static class DelegateExtensions
    {
        /// <summary>Calls every subscriber and combines their results with the operation.</summary>
        public static float InvokeAllMembers(this FloatDelegate p_delegate, MathDelegateOperation p_operation)
        {
            // With no subscribers the delegate is null and the result is 0.
            float result = 0f;
            if (p_delegate == null)
            {
                return result;
            }

            foreach (FloatDelegate member in p_delegate.GetInvocationList())
            {
                switch (p_operation)
                {
                    case MathDelegateOperation.Add:
                        // Example: subscribers returning 1.5 and 2 give 3.5.
                        result += member();
                        break;
                }
            }

            return result;
        }
    }
}
