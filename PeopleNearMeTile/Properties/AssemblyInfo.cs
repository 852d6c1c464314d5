using Applications.Sidebar;

[assembly: SidebarTileInfo(Title = "People Near Me", Author = "Sidebar developers", Copyright = "Sidebar developers", Description = "Your presence in People Near Me, the people near you, and your trusted contacts in its flyout.", Version = 1.0)]
[assembly: SidebarDeveloperContactInfo(email = "sidebar@localhost", eSubj = "People Near Me tile", howContact = PreferredDeveloperContact.Email)]
