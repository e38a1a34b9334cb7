/*
 * Gives each DAL class one shared instance, built with its parameterless constructor on the first
 * Instance read.
 */
namespace EvmeRia.DAL
{
    public class DALFactory<T> where T : new()
    {
        public static T s_instance = default(T);

        public static T Instance
        {
            get
            {
                if (s_instance == null) s_instance = new T();
                return s_instance;
            }
        }
    }
}
