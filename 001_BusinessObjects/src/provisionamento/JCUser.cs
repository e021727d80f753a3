/*
 * Holds a provisioning user's normalised login name and the password value produced by
 * JCUserFactory.
 */
using Domain.entity;

namespace BusinessObjects.provisionamento
{
    public class JCUser
    {
        public string LoginName { get; set; }
        public string Password { get; set; }
    }
}
