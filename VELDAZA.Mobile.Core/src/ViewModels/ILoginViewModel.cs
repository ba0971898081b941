/*
 * Login and registration form: commands to check the email, log in, register and recover a
 * password, progress flags, credentials and names, and a settable RegistrationFailed callback.
 */
using System;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{	
	public interface ILoginViewModel
	{
		ICommand RegisterAccount { get; }
		ICommand CheckEmailCommand { get; }
		ICommand LoginCommand { get; }
		ICommand ForgotPasswordCommand { get; }
		bool NetworkActivity { get; set; }
		bool CheckingEmail { get; set; }
		bool IsEmailValid { get; set; }
		string Title { get; set; }
    string Email { get; set; }
    string Password { get; set; }
    /// <summary>
    /// Nullable, like EmailExists, so null is a third state besides valid and invalid.
    /// </summary>
    bool? PasswordInvalid { get; set; }
    
		bool? EmailExists { get; }
		
		string FirstName { get; set; }
		string LastName { get; set; }
		string RegistrationPassword { get; set; }
		bool IsBraneNoAccount { get; set; }
    Action RegistrationFailed { get; set; }
	}
}
