// Stands in for the dnsinfotech.com train API (api_train.php), which this machine can't reach.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace TrainApi
{
    class Program
    {
        static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://localhost:5000/");
            listener.Start();
            var timetable = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "timetable.txt")).Select(line => line.Split(','));

            while(true)
            {
                var context = listener.GetContext();
                var query = context.Request.QueryString;
                var trains = timetable.Where(train => train[1].Equals(query["from_station"], StringComparison.OrdinalIgnoreCase) && train[2].Equals(query["to_station"], StringComparison.OrdinalIgnoreCase))
                    .Select(train => new { train_number = train[0], from_station = train[1], to_station = train[2], timings = train[3] }).ToArray();
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { all_trains = trains }));
                context.Response.StatusCode = trains.Length > 0 ? 200 : 404;
                context.Response.Close(body, false);
            }
        }
    }
}
