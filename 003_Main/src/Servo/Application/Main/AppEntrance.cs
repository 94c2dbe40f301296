/*
 * Runs the WPF application on the single-threaded apartment thread that WPF requires.
 */
using System;

namespace Servo.Application.Main;

public class AppEntrance
{
    [STAThread]
    public static void Main(string[] args)
    {
        App app = new App();
        app.Run();
    }
}
