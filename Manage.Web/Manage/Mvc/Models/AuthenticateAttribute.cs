/*
 * An empty attribute: it carries no data and runs no code.
 */
using System;

namespace Manage.Mvc.Models
{
    public class AuthenticateAttribute : Attribute
    {
    }
}
