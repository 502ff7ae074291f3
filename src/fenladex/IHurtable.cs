/*
 * Something that takes damage.
 */
namespace fenladex
{
    public interface IHurtable
    {
        /// <summary>
        /// Applies the damage and returns the health left.
        /// </summary>
        float Hurt(float damage);
    }
}
