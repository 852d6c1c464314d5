using Applications.Sidebar;

[assembly: SidebarTileInfo(Title = "Weather", Author = "Sidebar developers", Copyright = "Sidebar developers", Description = "The weather for a chosen city, with a forecast in its flyout.", Version = 1.0)]
[assembly: SidebarDeveloperContactInfo(email = "sidebar@localhost", eSubj = "Weather tile", howContact = PreferredDeveloperContact.Email)]
