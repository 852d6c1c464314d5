/*
 * A compact sidebar view of People Near Me with a presence icon, a label counting nearby people
 * and a clickable action label. It owns a PeopleNearMe instance and redraws through
 * UpdateTileStatus in three cases: at construction, on each PeopleNearMeChanged event, and after
 * each click on the action label. A click while signed out tries to sign in across all scopes.
 * When sign-in fails with a peer-to-peer error, the view returns to its offline standby state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Semantics.Net.PeerToPeer.Collaboration;
using System.Net.PeerToPeer;
using System.Net.PeerToPeer.Collaboration;
using System.Net.Mail;
using Semantics.Tiles.PeopleNearMeTile.Properties;
using System.Windows.Media.Animation;
using Semantics.Tiles.PeopleNearMeTile.Controls;
using Microsoft.Communications.Contacts;
using System.Drawing;

namespace Semantics.Tiles.PeopleNearMeTile
{
    /// <summary>
    /// Interaction logic for SideBarTile.xaml
    /// </summary>
    public partial class SideBarTile : UserControl
    {
       
        private PeopleNearMe pnm;

        public SideBarTile()
        {
            pnm = new PeopleNearMe();
            // Each change notification triggers a full redraw of the status controls.
            pnm.PeopleNearMeChanged += new PeopleNearMe.PeopleNearMeChangedEvent(pnm_PeopleNearMeChanged);
            InitializeComponent();
            //Load status bitmap

            imageCurrentPNMPresenceStatus.Source = UsefulMethods.loadBitmap(Properties.Resources.Person_Offline_16);       
            grid.Background = System.Windows.Media.Brushes.Transparent; 

            // Initial redraw so the labels match the sign-in state at creation time.
            UpdateTileStatus();
        }

        public void pnm_PeopleNearMeChanged(object sender, PeopleNearMeChangedEventArgs e)
        {
            UpdateTileStatus();
        }

         /// <summary>
         /// When signed in, it shows the online icon, a count of nearby people and the "Show"
         /// action. If GetPeopleNearMe throws, only the action text changes, to "Join", and the
         /// icon and count keep their previous values. When signed out, it shows "Standby", the
         /// offline icon and the "Join" action.
         /// </summary>
         private void UpdateTileStatus()
        {
            if (pnm.IsSignedIn)
            {
                try
                {
                    PeerNearMeCollection pc = pnm.GetPeopleNearMe();
                    

                    try
                    {
                        imageCurrentPNMPresenceStatus.Source = UsefulMethods.loadBitmap(Properties.Resources.Person_Online_16);

                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("An error occured: \n"+ex.Message);
                    }

                    // Chooses singular or plural wording: a count of 0 gives "0 people nearby", 1
                    // gives "1 person nearby" and 3 gives "3 people nearby".
                    if (pc.Count != 1)
                    {
                        labelCurrentNumberOFPNM.Content = pc.Count +" people nearby";
                    }
                    else if (pc.Count == 1)
                    {
                        labelCurrentNumberOFPNM.Content = "1 person nearby";
                    }

                    labelActionStatus.Content = "Show people nearby";


                }
                catch
                {
                    try
                    {
                        labelActionStatus.Content = "Join people nearby";

                    }
                    catch { }
                }
            }
            else if (!pnm.IsSignedIn)
            {
                labelCurrentNumberOFPNM.Content = "Standby";
                try
                {
                    imageCurrentPNMPresenceStatus.Source = UsefulMethods.loadBitmap(Properties.Resources.Person_Offline_16);

                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("An error occured: \n" + ex.Message);
                }
                labelActionStatus.Content = "Join people nearby";
            }
            
        }
         
         /// <summary>
         /// Signs in only when signed out; when already signed in, the click just redraws the tile.
         /// </summary>
         private void labelActionStatus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
         {
             if (!pnm.IsSignedIn)
             {
                 try
                 {
                     pnm.SignIn(PeerScope.All);
                     try
                     {
                         imageCurrentPNMPresenceStatus.Source = UsefulMethods.loadBitmap(Properties.Resources.Person_Online_16);

                     }
                     catch (Exception ex)
                     {
                         System.Windows.MessageBox.Show("An error occured: \n" + ex.Message);
                     }

                 }
                 catch (PeerToPeerException)
                 {
                     try
                     {
                         imageCurrentPNMPresenceStatus.Source = UsefulMethods.loadBitmap(Properties.Resources.Person_Offline_16);

                     }
                     catch (Exception exc)
                     {
                         System.Windows.MessageBox.Show("An error occured: \n" + exc.Message);
                     }
                     labelCurrentNumberOFPNM.Content = "Standby";
                     labelActionStatus.Content = "Join people nearby";
                 }
             }  
                
             // Runs after every click, whether sign-in succeeded, failed or was skipped, so the
             // count and action text reflect the resulting state.
             UpdateTileStatus();
         }

    }
}
