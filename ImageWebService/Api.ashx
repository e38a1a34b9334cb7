<%@ WebHandler Language="C#" Class="ImageWebService.Api" %>
