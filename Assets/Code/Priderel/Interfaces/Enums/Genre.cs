/*
 * Lists story genres with explicit values 0 to 12; NotYetSpecified is 0, so an unset genre reads
 * as unspecified.
 */
namespace Priderel.Interfaces.Enums
{
    public enum Genre
    {
        NotYetSpecified = 0,
        Experimental = 1,
        Drama = 2,
        Romance = 3,
        Fantasy = 4,
        SF = 5,
        PostApocalyptic = 6,
        Historical = 7,
        Educational = 8,
        Comedy = 9,
        Crime = 10,
        Horror = 11,
        YouCantLabelMe = 12
    }
}
