using System.CodeDom.Compiler;

[GeneratedCode("System.Web.Services", "2.0.50727.42")]
internal delegate void OperationErrorHandler(object sender, OperationErrorEventArgs e);
