/*
 * Exposes a user entity for display, adding only its email address to the base entity data.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Enums;

namespace Priderel.Presentation.PresentationData
{
    public class UserPresentation : EntityPresentation
    {
        public UserPresentation(User entity) : base(entity)
        {
            this.EmailAddress = entity.EmailAddress;
        }

        public string EmailAddress { get; set; }
    }
}
