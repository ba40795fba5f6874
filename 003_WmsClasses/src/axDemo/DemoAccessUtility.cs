/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
namespace axDemo
{
    public delegate void DestructorDelegate();
}
