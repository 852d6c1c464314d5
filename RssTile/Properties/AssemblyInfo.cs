using Applications.Sidebar;

[assembly: SidebarTileInfo(Title = "RSS", Author = "Sidebar developers", Copyright = "Sidebar developers", Description = "The items of a feed, with links in its flyout.", Version = 1.0)]
[assembly: SidebarDeveloperContactInfo(email = "sidebar@localhost", eSubj = "RSS tile", howContact = PreferredDeveloperContact.Email)]
