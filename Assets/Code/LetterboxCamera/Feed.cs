/*
 * Two feed kinds in declaration order: Meat is 0 and Fruit is 1.
 */
namespace LetterboxCamera
{
    public enum Feed
    {
        Meat,
        Fruit
    }
}
