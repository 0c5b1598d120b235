/*
 * Holds the settings and label texts for a login form: the constructor fills defaults, then loads
 * English label text keyed by LoginFieldLabelName. Callers replace labels with UpdateDictionary
 * and read them back through GetLabelDictionary, which hands out a copy.
 */
using System.Collections.Generic;
using System.Linq;

namespace Raltavan.UI.Login
{
    using System;

    public class LoginFormOptions
    {
        private readonly Dictionary<LoginFieldLabelName, string> m_LabelDictionary = new Dictionary<LoginFieldLabelName, string>();

        public LoginFormOptions()
        {
            // Title and Error get no default and stay null until set.
            CancelButtonText = "Cancel";
            AllowTouch = false;
            AllowPasswordChange = false;
            PasswordChangeOnly = false;
            MaximumPasswordLength = 25;
            MaximumUserIdLength = 25;
            UserName = "";
            CopyrightYear = DateTime.Now.Year;

            m_LabelDictionary = new Dictionary<LoginFieldLabelName, string>();
            SetupEnglishValues();
        }

        public string Title { get; set; }
        public string Error { get; set; }
        public string UserName { get; set; }
        public string CancelButtonText { get; set; }
        public bool AllowTouch { get; set; }
        public bool AllowPasswordChange { get; set; }
        public bool PasswordChangeOnly { get; set; }
        public int MaximumUserIdLength { get; set; }
        public int MaximumPasswordLength { get; set; }
        public int CopyrightYear { get; set; }

        private void SetupEnglishValues()
        {
            m_LabelDictionary.Add(LoginFieldLabelName.UserId, "User ID");
            m_LabelDictionary.Add(LoginFieldLabelName.Password, "Password");
            m_LabelDictionary.Add(LoginFieldLabelName.NewPassword, "New Password");
            m_LabelDictionary.Add(LoginFieldLabelName.ConfirmPassword, "Confirm Password");
            m_LabelDictionary.Add(LoginFieldLabelName.ChangePasswordButton, "Change Password");
            m_LabelDictionary.Add(LoginFieldLabelName.ClearButton, "Clear");
            m_LabelDictionary.Add(LoginFieldLabelName.OkButton, "Log In");
            m_LabelDictionary.Add(LoginFieldLabelName.PleaseLoginText, "Please Log In");
            m_LabelDictionary.Add(LoginFieldLabelName.ChangePasswordText, "Change Password");
            m_LabelDictionary.Add(LoginFieldLabelName.MissingUserNameErrorText, "Please enter User ID");
            m_LabelDictionary.Add(LoginFieldLabelName.MissingPasswordErrorText, "Please enter Password");
            m_LabelDictionary.Add(LoginFieldLabelName.NonMatchingNewPasswordsErrorText, "New Passwords must match");
            // D4 pads the year to at least four digits, so 987 would become 0987.
            m_LabelDictionary.Add(LoginFieldLabelName.Copyright, string.Format("©{0:D4} Example Pharmacy Systems, Inc. All rights reserved.", CopyrightYear));
        }

        public void UpdateDictionary(LoginFieldLabelName loginFieldLabelName, string text)
        {
            // Inserts a new key or overwrites an existing one, so repeated calls for the same
            // label keep only the last text.
            if (m_LabelDictionary.ContainsKey(loginFieldLabelName))
            {
                m_LabelDictionary[loginFieldLabelName] = text;
            }
            else
            {
                m_LabelDictionary.Add(loginFieldLabelName, text);
            }
        }

        public Dictionary<LoginFieldLabelName, string> GetLabelDictionary()
        {
            // Returns a new dictionary with the same entries, so adding or replacing entries in
            // the result leaves these options unchanged.
            return m_LabelDictionary.Select(x => x).ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
