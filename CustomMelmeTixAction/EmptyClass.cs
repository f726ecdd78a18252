/*
 * An empty public class with only a parameterless constructor.
 */
namespace CustomMelmeTixAction
{
    public class EmptyClass
    {

        public EmptyClass()
        {
        }
    }

}
