/*
 * Holds the login form model, a submit command and two callbacks the view can assign; the
 * constructor only creates an empty Login.
 */
using TELMEREL.Models;
using System;
using System.Windows.Input;

namespace TELMEREL.ViewModels
{
    public class LoginViewModel
    {
        #region Properties

        public Login LoginModel { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Only this class or a subclass can assign it; the constructor does not.
        /// </summary>
        public ICommand SubmitCommand { get; protected set; }

        #endregion

        #region Actions

        public Action DisplayInvalidLoginPrompt;
        public Action RedirectToMainPage;

        #endregion

        #region Methods

        public LoginViewModel()
        {
            LoginModel = new Login();
        }

        #endregion
    }
}
