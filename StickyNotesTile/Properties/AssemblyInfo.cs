using Applications.Sidebar;

[assembly: SidebarTileInfo(Title = "Sticky Notes", Author = "Sidebar developers", Copyright = "Sidebar developers", Description = "Notes on the sidebar or on the desktop, and screen captures.", Version = 1.0)]
[assembly: SidebarDeveloperContactInfo(email = "sidebar@localhost", eSubj = "Sticky Notes tile", howContact = PreferredDeveloperContact.Email)]
