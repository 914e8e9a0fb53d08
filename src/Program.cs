/*
 * Runs an interactive console loop that asks for a start and a destination station, queries a
 * train-timings web API with both as query parameters, and prints the returned trains as a colored
 * table. The loop repeats until the user gives a no-style answer after a successful lookup. Any
 * exception from the download, the parsing or the table building prints a retry message and
 * restarts the loop.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using Spectre.Console;

namespace m_indicator
{
    class Program
    {
        static void Main(string[] args)
        {
            while(true)
            {
                AnsiConsole.Markup($"Welcome to [underline red]m-indicator[/]");
                AnsiConsole.WriteLine();
                string frm = AnsiConsole.Ask<string>($"What's your [red]train station[/] sir?");
                string to = AnsiConsole.Ask<string>($"What's your [red]destination station[/] sir?");

                // The base endpoint comes from the M_INDICATOR_API environment variable when it is
                // set, or the built-in default otherwise. Station names are appended exactly as
                // typed, so "Thane" and "CSMT" give ?from_station=Thane&to_station=CSMT.
                var apiurl = (Environment.GetEnvironmentVariable("M_INDICATOR_API") ?? "https://dnsinfotech.com/api_train.php") + "?from_station=" + frm + "&to_station=" + to;

                try
                {
                    WebClient wc = new WebClient();
                    var json = wc.DownloadString(apiurl);
                    // The result is dynamic, so fields such as all_trains are resolved only at
                    // runtime. A missing field throws, and the catch block handles it.
                    dynamic response = JsonConvert.DeserializeObject<object>(json);
                    AnsiConsole.WriteLine();
                    AnsiConsole.Markup($"[underline red]Train Details[/]");
                    AnsiConsole.WriteLine();
                    var table = new Table();
                    table.AddColumns(new string[] { "Train No", "FROM", "TO", "Timings" });


                    for (int i = 0; response.all_trains.Count > i; i++)
                    {
                        // Each cell wraps one train's field in Spectre markup, so the number,
                        // stations and timings render in different colors.
                        string[] row = { $"[bold][blue]" + response.all_trains[i].train_number + "[/][/]", $"[yellow]" + response.all_trains[i].from_station + "[/]", $"[yellow]" + response.all_trains[i].to_station + "[/]", $"[white]" + response.all_trains[i].timings + "[/]" };
                        table.AddRow(row);

                    }

                    table.Border(TableBorder.Square);
                    AnsiConsole.Write(table);
                    AnsiConsole.WriteLine();
                    AnsiConsole.Markup($"[underline red]Do you want to continue?[/]");
                    AnsiConsole.WriteLine();
                    string contin = AnsiConsole.Ask<string>($"[yellow]Yes[/] or [yellow]No[/]");

                    // Only "No", "no" and "n" end the program. Any other answer, including "N" or
                    // "NO", starts another lookup.
                    if (contin == "No" || contin == "no" || contin == "n")
                    {
                        AnsiConsole.WriteLine();
                        AnsiConsole.Markup($"[underline yellow]Thanks for using m-indicator by Dev:developer@mail.example[/]");

                        break;
                    }


                }
                catch (Exception)
                {
                    // Reaching here skips the continue prompt, so after a failure the loop always
                    // asks for the stations again.
                    AnsiConsole.WriteLine();
                    AnsiConsole.Markup($"[underline red]Couldn't find trains that you were looking for.[/]");
                    AnsiConsole.Markup($"[underline yellow]Try again.[/]");
                    AnsiConsole.WriteLine();
                    AnsiConsole.WriteLine();
                    AnsiConsole.Markup($"[underline white]======================================[/]");
                    AnsiConsole.WriteLine();
                    AnsiConsole.WriteLine();


                }


            }



        }
    }
}
