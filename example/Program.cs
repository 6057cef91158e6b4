// O início do app no aparelho stand-in: põe o endereço do servidor na configuração URL do app, abre o app como um
// toque no ícone e roda o aparelho por 65 s de tempo do aparelho, mostrando o que a tela mostra.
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
