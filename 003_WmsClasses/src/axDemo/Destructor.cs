/*
 * Runs the delegate given to the constructor when the garbage collector finalizes the object; with
 * a null delegate nothing runs.
 */
namespace axDemo
{
    public class Destructor
    {
        private DestructorDelegate destructorMethod = null;

        public Destructor(DestructorDelegate method)
        {
            destructorMethod = method;
        }

        ~Destructor()
        {
            if (destructorMethod != null)
            {
                destructorMethod();
            }
        }
    }
}
