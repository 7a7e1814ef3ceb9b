/*
 * Registration form data whose fields each start as an empty string; Card and ExpirationDate are
 * kept as text, matching the tarjeta and vencimiento segments CreateUser sends.
 */
namespace TELMEREL.Models
{
    public class RegiterUserModel
    {
        /// <summary>
        /// Empty-string initial values mean an untouched field reads as ""; assigning null through
        /// a setter still stores null.
        /// </summary>
        private string _userName = string.Empty;
        private string _email = string.Empty;
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private string _password = string.Empty;
        private string _repeatPassword = string.Empty;
        private string _card = string.Empty;
        private string _expirationDate = string.Empty;
        private string _cellPhone = string.Empty;
        private string _alias = string.Empty;

        public string UserName { get => _userName; set => _userName = value; }
        public string Email { get => _email; set => _email = value; }
        public string FirstName { get => _firstName; set => _firstName = value;  }
        public string LastName { get => _lastName; set => _lastName = value; }
        public string Password { get => _password; set => _password = value; }
        /// <summary>
        /// CreateUser takes no repeat-password argument, so this value is never sent to the
        /// service.
        /// </summary>
        public string RepeatPassword { get => _repeatPassword; set => _repeatPassword = value; }
        public string Card { get => _card; set => _card = value; }
        public string ExpirationDate { get => _expirationDate; set => _expirationDate = value; }
        public string CellPhone { get => _cellPhone; set => _cellPhone = value; }
        public string Alias { get => _alias; set => _alias = value; }
    }
}
