// Stand-in for the company portal (the SmartTrack REST service, /v1/...): the 17 routes the app's
// AlviTra.smarttrackmobilerest client calls, on the address given with --urls (a loopback one), e.g.
//     dotnet run --project stubs/Portal -- --urls http://127.0.0.1:5080
// Seed data: portal-data.json beside the program (or the file given with --PortalData <path>). Uploads are kept in
// memory for as long as the portal runs; each request is logged on the console.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Portal;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

string dataPath = app.Configuration["PortalData"] ?? Path.Combine(AppContext.BaseDirectory, "portal-data.json");
var store = PortalStore.Load(dataPath);
Console.WriteLine("Portal stand-in: data from " + dataPath);

app.Use(async (context, next) =>
{
    await next(context);
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode} {context.Items[Answers.LogKey]}");
});

// Device: its settings and the tenant's project data; its hardware; its GPS tracks.
app.MapGet("/v1/devices/adms", (HttpContext c) => Answers.Answer(c, store, "DevicesAdmsGet",
    op => Outcome.Ok(store.DeviceInfo(op), "Device of " + op["OperatorID"])));

app.MapPut("/v1/devices/adms", (HttpContext c) => Answers.AnswerWithBody(c, store, "DevicesAdmsPut", (op, body) =>
{
    if (body is not JsonObject info)
        return Outcome.Fail(ReturnCodes.InvalidRequest, "HardwareInfo expected");
    store.SetHardware((string)op["OperatorID"], info);
    return Outcome.Ok(null, $"Hardware {info["HardwareType"]} {info["HardwareID"]}, app {info["AppVersion"]}, OS {info["OSVersion"]} kept");
}));

app.MapPost("/v1/devices/adms/tracking", (HttpContext c) => Answers.AnswerWithBody(c, store, "DevicesAdmsTrackingPost", KeepTracking));
app.MapPost("/v1/devices/tree/tracking", (HttpContext c) => Answers.AnswerWithBody(c, store, "DevicesTreeTrackingPost", KeepTracking));

// Crew time, personnel and equipment.
app.MapPost("/v1/fieldtime", (HttpContext c) => Answers.AnswerWithBody(c, store, "FieldtimePost", (op, body) =>
{
    if (body is not JsonObject fieldTime)
        return Outcome.Fail(ReturnCodes.InvalidRequest, "FieldTime expected");
    int count = store.AddFieldTime(fieldTime);
    return Outcome.Ok(null, $"Field time {fieldTime["TimeType"]} at {fieldTime["TimeStamp"]} kept ({count})");
}));

app.MapGet("/v1/fieldtime/personnel", (HttpContext c) => Answers.Answer(c, store, "FieldtimePersonnelGet", op => ListOf("Personnel")));
app.MapGet("/v1/fieldtime/personnel/{personnelKey:int}/image", (HttpContext c, int personnelKey) =>
    Answers.Answer(c, store, "FieldtimePersonnelPersonnelKeyImageGet", op => ImageOf("Personnel", "PersonnelKey", personnelKey, true)));
app.MapGet("/v1/fieldtime/equipment", (HttpContext c) => Answers.Answer(c, store, "FieldtimeEquipmentGet", op => ListOf("Equipment")));
app.MapGet("/v1/fieldtime/equipment/{equipmentKey:int}/image", (HttpContext c, int equipmentKey) =>
    Answers.Answer(c, store, "FieldtimeEquipmentEquipmentKeyImageGet", op => ImageOf("Equipment", "EquipmentKey", equipmentKey, true)));

// Haulers and trucks.
app.MapGet("/v1/contractors", (HttpContext c) => Answers.Answer(c, store, "ContractorsGet", op => ListOf("Contractors")));
app.MapGet("/v1/trucks", (HttpContext c) => Answers.Answer(c, store, "TrucksGet", op => ListOf("Trucks")));
app.MapGet("/v1/trucks/{truckKey:int}/image", (HttpContext c, int truckKey) =>
    Answers.Answer(c, store, "TrucksTruckKeyImageGet", op => ImageOf("Trucks", "TruckKey", truckKey, false)));

// Hauling work orders: list (with the statuses set here), status, images.
app.MapGet("/v1/workorders/hauling", (HttpContext c) => Answers.Answer(c, store, "WorkordersHaulingGet", op => ListOf("HaulingWorkOrders")));

app.MapPut("/v1/workorders/{workOrderBaseKey:int}/status", (HttpContext c, int workOrderBaseKey) =>
    Answers.AnswerWithBody(c, store, "WorkordersWorkOrderBaseKeyStatusPut", (op, body) =>
    {
        string status = (string)body?["Status"];
        if (string.IsNullOrWhiteSpace(status))
            return Outcome.Fail(ReturnCodes.InvalidRequest, "WorkOrderStatus with a Status expected");
        string comment = (string)body["Comment"];
        if (!store.SetWorkOrderStatus(workOrderBaseKey, status, comment))
            return Outcome.Fail(ReturnCodes.UnknownKey, "Unknown work order " + workOrderBaseKey);
        return Outcome.Ok(null, $"Work order {workOrderBaseKey}: status {status}, comment \"{comment}\"");
    }));

app.MapPost("/v1/workorders/{workOrderBaseKey:int}/image", (HttpContext c, int workOrderBaseKey) =>
    Answers.AnswerWithBody(c, store, "WorkordersWorkOrderBaseKeyImagePost", (op, body) =>
    {
        string treeID = c.Request.Query["treeID"];
        var images = Answers.ReadImages(body, out string problem);
        if (images == null)
            return Outcome.Fail(ReturnCodes.InvalidRequest, problem);
        int count = store.AddWorkOrderImages(workOrderBaseKey, treeID, images);
        if (count < 0)
            return Outcome.Fail(ReturnCodes.UnknownKey, "Unknown work order " + workOrderBaseKey);
        return Outcome.Ok(null, $"Work order {workOrderBaseKey}: {images.Count} image(s) ({images.Sum(i => i.Length)} bytes) kept{(string.IsNullOrEmpty(treeID) ? "" : " for tree " + treeID)}, {count} in all");
    }));

// Load tickets: numbered on upload, then their images.
app.MapPost("/v1/admstickets", (HttpContext c) => Answers.AnswerWithBody(c, store, "AdmsticketsPost", (op, body) =>
{
    if (body is not JsonObject ticket || string.IsNullOrWhiteSpace((string)ticket["FieldID"]))
        return Outcome.Fail(ReturnCodes.InvalidRequest, "ADMSTicket with a FieldID expected");
    int projectKey = (int?)ticket["ProjectKey"] ?? 0, materialKey = (int?)ticket["MaterialKey"] ?? 0;
    if (!store.Exists("Projects", "ProjectKey", projectKey))
        return Outcome.Fail(ReturnCodes.UnknownKey, "Unknown project " + projectKey);
    if (!store.Exists("Materials", "MaterialKey", materialKey))
        return Outcome.Fail(ReturnCodes.UnknownKey, "Unknown material " + materialKey);
    byte[] pdf;
    try
    {
        pdf = ticket["PDFData"] == null ? null : Convert.FromBase64String((string)ticket["PDFData"]);
    }
    catch (FormatException)
    {
        return Outcome.Fail(ReturnCodes.InvalidRequest, "PDFData is not base64");
    }
    string fieldID = (string)ticket["FieldID"];
    int number = store.SaveTicket(fieldID, ticket);
    return Outcome.Ok(JsonValue.Create(number), $"Ticket {number} ({fieldID}, truck {ticket["TruckID"]}, quantity {ticket["NetQuantity"]}{(pdf == null ? "" : ", PDF " + pdf.Length + " bytes")})");
}));

app.MapPost("/v1/admstickets/{fieldID}/images", (HttpContext c, string fieldID) =>
    Answers.AnswerWithBody(c, store, "AdmsticketsFieldIDImagesPost", (op, body) =>
    {
        var images = Answers.ReadImages(body, out string problem);
        if (images == null)
            return Outcome.Fail(ReturnCodes.InvalidRequest, problem);
        int count = store.AddTicketImages(fieldID, images);
        if (count < 0)
            return Outcome.Fail(ReturnCodes.UnknownKey, "Unknown ticket " + fieldID);
        return Outcome.Ok(null, $"Ticket {fieldID}: {images.Count} image(s) ({images.Sum(i => i.Length)} bytes) kept, {count} in all");
    }));

app.Run();

Outcome KeepTracking(JsonObject op, JsonNode body)
{
    if (body is not JsonObject tracking)
        return Outcome.Fail(ReturnCodes.InvalidRequest, "DeviceTracking expected");
    int count = store.AddTracking(tracking);
    return Outcome.Ok(null, $"Tracking {tracking["TrackingType"]} at {tracking["Latitude"]},{tracking["Longitude"]} kept ({count})");
}

Outcome ListOf(string name)
{
    var list = store.List(name);
    return Outcome.Ok(list, $"{list.Count} {name}");
}

// An image route: Image { ImageData } (asObject) or the base64 string itself; −8 when the record has no image.
Outcome ImageOf(string listName, string keyName, int key, bool asObject)
{
    if (!store.TryGetImage(listName, keyName, key, out string imageData))
        return Outcome.Fail(ReturnCodes.UnknownKey, $"Unknown {keyName} {key}");
    if (imageData.Length == 0)
        return Outcome.Fail(ReturnCodes.NoImage, $"No image for {keyName} {key}");
    return Outcome.Ok(asObject ? new JsonObject { ["ImageData"] = imageData } : JsonValue.Create(imageData), $"Image of {keyName} {key}");
}
