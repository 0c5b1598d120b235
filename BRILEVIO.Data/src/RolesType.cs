namespace BRILEVIO.Data
{
    /// <summary>
    /// Access right ids as the ints User.HasAccess takes.
    /// </summary>
    public static class RolesType
    {
        public static class AccessOption
        {
            // Changing other users' expiration and enabled state is user management.
            public const int EDIT_PROFILE = (int)AccessRight.BRILEVIOUserManagement;
        }
    }
}
