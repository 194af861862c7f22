<%@ WebService Language="C#" CodeBehind="DataHelpService.asmx.cs" Class="PrinoLix.DataHelpService" %>
