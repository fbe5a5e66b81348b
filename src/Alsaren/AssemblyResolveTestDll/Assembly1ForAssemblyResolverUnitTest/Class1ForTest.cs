/*
 * Declares a class whose only method, Hello, returns the fixed string "Hello".
 */
namespace Assembly1ForAssemblyResolverUnitTest
{
    public class Class1ForTest
    {
        public string Hello()
        {
            return "Hello";
        }
    }
}
