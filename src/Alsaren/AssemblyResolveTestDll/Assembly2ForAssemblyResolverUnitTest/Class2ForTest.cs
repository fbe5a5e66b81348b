/*
 * Declares a class whose only method, Hello, returns the fixed string "Hello".
 */
namespace Assembly2ForAssemblyResolverUnitTest
{
    public class Class2ForTest
    {
        public string Hello()
        {
            return "Hello";
        }
    }
}
