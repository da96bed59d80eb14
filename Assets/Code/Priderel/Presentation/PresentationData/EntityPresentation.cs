/*
 * Base for presentation objects: holds the source entity's Id, or sets IsNull and leaves Id at 0
 * when given null.
 */
using Priderel.Core;

namespace Priderel.Presentation.PresentationData
{
    public class EntityPresentation
    {
        public EntityPresentation(Entity entity)
        {
            if (entity == null)
            {
                IsNull = true;
                return;
            }
            Id = entity.Id;
        }

        public int Id { get; set; }

        public bool IsNull { get; set; }

    }
}
