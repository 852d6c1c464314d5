using Applications.Sidebar;

[assembly: SidebarTileInfo(Title = "Clock", Author = "Sidebar developers", Copyright = "Sidebar developers", Description = "An analog clock with the time and date, and a calendar in its flyout.", Version = 1.0)]
[assembly: SidebarDeveloperContactInfo(email = "sidebar@localhost", eSubj = "Clock tile", howContact = PreferredDeveloperContact.Email)]
