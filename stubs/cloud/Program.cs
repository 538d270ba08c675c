// Stand-in for the product's cloud API, which can't be had here: see CloudStub.cs.
cloud.CloudStub.Build(args).Run();
