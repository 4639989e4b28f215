// The stand-in phone's console: launches the app on a storage folder (the first argument, else
// phone-data) and takes one input a line until "quit" or the end of input.
using System;

var phone = new Phone.Phone();
Console.Write(phone.Launch(args.Length > 0 ? args[0] : "phone-data"));
string input;
while (phone.IsRunning && (input = Console.ReadLine()) != null)
{
    Console.Write(phone.Send(input));
}
