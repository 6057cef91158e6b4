/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace PlataformaMobile.Droid.Util
{
    public class Constantes
    {
        public Constantes()
        {
        }
    }
}
