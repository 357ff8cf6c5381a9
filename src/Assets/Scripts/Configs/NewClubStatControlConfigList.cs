public class NewClubStatControlConfigList : ClubStatConfigList<NewClubStatControlConfig> { }
