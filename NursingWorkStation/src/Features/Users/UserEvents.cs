/*
 * Message classes, each wrapping a single payload that its constructor sets, for user selection
 * and update notifications.
 */
namespace NursingWorkStation.Features.Users
{
    /// <summary>
    /// Has no access modifier, so unlike the other three it is internal to the assembly; its
    /// payload is a plain string.
    /// </summary>
    class UserNumberofDaysSelected
    {
        public string Model { get; set; }
        public UserNumberofDaysSelected(string model)
        {
            Model = model;
        }
    }

    public class UserProfileSelectedEvent
    {
        public ProfileListItem Model { get; set; }
        public UserProfileSelectedEvent(ProfileListItem model)
        {
            Model = model;
        }
    }

    public class UserSelectedEvent
    {
        public UserListItemViewModel Model { get; set; }
        public UserSelectedEvent(UserListItemViewModel model)
        {
            Model = model;
        }
    }

    public class UserUpdatedEvent
    {
        public BRILEVIO.Data.Model.UserDetail userDetail { get; set; }
        public UserUpdatedEvent(BRILEVIO.Data.Model.UserDetail detail)
        {
            userDetail = detail;
        }
    }
}
