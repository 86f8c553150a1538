/*
 * Login form input. Required makes validation fail when Username or Password is empty, and an
 * unchecked RememberMe binds as false.
 */
using System.ComponentModel.DataAnnotations;

namespace Manage.Web.ViewModels
{
    public class LoginViewModel
    {
        [Required]
        [Display(Name = "用户名")]
        public string Username { get; set; }
        [Required]
        [Display(Name = "密码")]
        public string Password { get; set; }
        [Display(Name = "记住密码?")]
        public bool RememberMe { get; set; }

    }
}
