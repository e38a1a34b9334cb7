<%@ WebService Language="C#" Class="ImageWebService.ImageService" %>
