/*
 * Shows one forecast period as a vertical stack of a 50×32 icon above a "low...high°" label, with
 * the long description as the panel's tooltip. Each temperature setter rebuilds the label from
 * both stored values, so setting only one shows the other at its current value (0 until set). A
 * left-button release on the panel opens Uri with its default handler when Uri is set. Clear
 * empties the icon, label, tooltip and Uri so the control can be reused.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AccuWeatherTile.Controls
{
  /// <summary>
  /// One period of the forecast in the flyout: its small icon and its low and high temperature,
  /// the long description as tooltip; a click opens the detail link.
  /// </summary>
  public class WeatherIcon : StackPanel
  {
    private Image icon = new Image { Width = 50, Height = 32 };
    private Label temperatures = new Label { HorizontalAlignment = HorizontalAlignment.Center };
    private int iconNumber, lowTemperature, highTemperature;

    public WeatherIcon()
    {
      Children.Add( icon );
      Children.Add( temperatures );
      Cursor = Cursors.Hand;
      MouseLeftButtonUp += OnClick;
    }

    public int IconNumber
    {
      get { return iconNumber; }
      set
      {
        iconNumber = value;
        // An icon number of zero or less leaves the image empty instead of asking
        // Tile.GetSmallImage for it.
        icon.Source = value > 0 ? Tile.GetSmallImage( value ) : null;
      }
    }

    public int LowTemperature
    {
      get { return lowTemperature; }
      set { lowTemperature = value; ShowTemperatures(); }
    }

    public int HighTemperature
    {
      get { return highTemperature; }
      set { highTemperature = value; ShowTemperatures(); }
    }

    public string LongDescription
    {
      get { return ToolTip as string; }
      set { ToolTip = value; }
    }

    public Uri Uri { get; set; }

    public void Clear()
    {
      IconNumber = 0;
      temperatures.Content = ToolTip = Uri = null;
    }

    private void ShowTemperatures()
    {
      // For example, low -3 and high 5 show "-3...5°".
      temperatures.Content = lowTemperature + "..." + highTemperature + "°";
    }

    private void OnClick(object sender, MouseButtonEventArgs e)
    {
      if ( Uri != null )
        Process.Start( Uri.AbsoluteUri );
    }
  }
}
