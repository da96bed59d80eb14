/*
 * Entity that pairs a string name with a string value.
 */
namespace Priderel.Core
{
    public class GlobalValue : Entity
    {
        public GlobalValue() {
        }

        public virtual string Name { get; set; }

        public virtual string Value { get; set; }
    }
}
