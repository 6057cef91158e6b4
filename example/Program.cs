// O início no aparelho stand-in: põe o servidor na configuração URL, abre o app como um toque no ícone e roda 65 s.
using System;
using Android;
using Android.Content;

if (args.Length == 0)
{
    Console.WriteLine("uso: dotnet run --project example -- http://127.0.0.1:PORTA");
    return;
}

Dispositivo.Aplicacao.GetSharedPreferences("plataformaData", FileCreationMode.Private).Edit().PutString("URL", args[0]).Commit();
Dispositivo.AbrirApp(typeof(Plataforma.Droid.MainActivity).Assembly);
Dispositivo.Rodar(65000);
