namespace CynoTo.Containers
{
    /// <summary>
    /// The signed-in user, as the cloud service's login reply gives it.
    /// </summary>
    public class LoginInfo
    {
        public string UserID { get; set; }
        public string OrgID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
