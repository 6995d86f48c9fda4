/*
 * Reads a recipient number and a message body from the console in a loop and sends each pair as a
 * WhatsApp message through the Twilio REST API, printing the created message's Sid. The Twilio
 * client is set up once before the loop. Typing "exit" in any case at either prompt, or reaching
 * end of input, stops the loop.
 */
using System;

using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace TwilioWhatsAppApi
{
    class Program
    {
        static void Main(string[] args)
        {
            string numOrExit = "";

            string messageOrExit = "";

            // Find your Account Sid and Token at twilio.com/console
            // DANGER! This is insecure. See http://twil.io/secure
            const string accountSid = "YOUR_ACCOUNT_SID";
            const string authToken = "######";

            // This runs before MessageResource.Create, which relies on this global client setup.
            TwilioClient.Init(accountSid, authToken);


            Console.ForegroundColor = ConsoleColor.Green;
            Console.Write("Please type in '");

            Console.ForegroundColor = ConsoleColor.Red;
            Console.Write("exit");

            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("' to end the program...\r\n");


            // The loop ends once either variable holds exit; messageOrExit starts empty, so the
            // first pass can't end on it.
            do
            {

                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("Enter WhatsApp Number:");
                Console.ForegroundColor = ConsoleColor.Cyan;

                // A null from ReadLine at end of input is treated as "exit", so the ToLower calls
                // below never get null.
                numOrExit = Console.ReadLine() ?? "exit";


                // Both sides are compared in lower case, so "EXIT" also quits, and the message
                // prompt is skipped.
                if(!numOrExit.ToLower().Equals("exit"))
                {
                    Console.ForegroundColor = ConsoleColor.Green;
                    Console.WriteLine("\n\rEnter your message:");
                    Console.ForegroundColor = ConsoleColor.Cyan;
                    messageOrExit = Console.ReadLine() ?? "exit";

                    if(!messageOrExit.ToLower().Equals("exit"))
                    {

                        // The typed number is passed unchanged, with no "whatsapp:" prefix added
                        // to it.
                        var message = MessageResource.Create(
                            from: new PhoneNumber("whatsapp:+14155238886"),
                            body: messageOrExit,
                            to: new PhoneNumber(numOrExit)
                        );

                        Console.WriteLine(message.Sid);
                    }                    
                }



            } while 
               (!numOrExit.ToLower().Equals("exit") && !messageOrExit.ToLower().Equals("exit"));




        }
    }
}
