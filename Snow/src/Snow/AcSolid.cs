/*
 * Declares an entity type with only a parameterless constructor.
 */
namespace Snow
{
    public class AcSolid : Entity
    {
        public AcSolid()
        {
        }
    }
}
